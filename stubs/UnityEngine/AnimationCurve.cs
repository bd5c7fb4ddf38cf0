// Stand-in for the Unity engine: AnimationCurve and Keyframe, a curve through keys with tangents.
using System;

namespace UnityEngine
{
    /// <summary>One key of a curve: a value at a time, with the slopes coming in and going out.</summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>
    /// A curve through its keys, each span a cubic Hermite segment shaped by the keys' tangents.
    /// Before the first key and after the last the curve holds that key's value.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        private readonly Keyframe[] keyframes;

        /// <summary>A curve through the keys, taken in time order; with none it evaluates to 0.</summary>
        public AnimationCurve(params Keyframe[] keys)
        {
            keyframes = (Keyframe[])keys.Clone();
            Array.Sort(keyframes, (a, b) => a.time.CompareTo(b.time));
        }

        public float Evaluate(float time)
        {
            if (keyframes.Length == 0) return 0f;
            if (time <= keyframes[0].time) return keyframes[0].value;
            Keyframe last = keyframes[keyframes.Length - 1];
            if (time >= last.time) return last.value;

            int i = 1;
            while (keyframes[i].time < time) i++;
            Keyframe k0 = keyframes[i - 1];
            Keyframe k1 = keyframes[i];

            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            // An infinite tangent makes the curve step: it holds the earlier value until the next key.
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;
            return (2f * s3 - 3f * s2 + 1f) * k0.value
                + (s3 - 2f * s2 + s) * m0
                + (-2f * s3 + 3f * s2) * k1.value
                + (s3 - s2) * m1;
        }
    }
}
