using UnityEngine;

namespace Priravia.Engine.Tools
{
    public static class FloatExtension
    {
        /// <summary>
        /// The same angle in degrees, brought into [0, 360).
        /// </summary>
        public static float NormalizedAngle(this float angle)
        {
            float result = angle % 360f;
            return result < 0f ? result + 360f : result;
        }

        /// <summary>
        /// The angle plus or minus whole turns that lies closest to the other angle.
        /// </summary>
        public static float EquivalentAngleCloseTo(this float angle, float closeToAngle)
        {
            float difference = (angle - closeToAngle) % 360f;
            if (difference > 180f)
                difference -= 360f;
            else if (difference < -180f)
                difference += 360f;
            return closeToAngle + difference;
        }

        /// <summary>
        /// True when the value lies between the two bounds, in either order, bounds included.
        /// </summary>
        public static bool IsBetween(this float value, float bound1, float bound2)
        {
            return value >= Mathf.Min(bound1, bound2) && value <= Mathf.Max(bound1, bound2);
        }

        /// <summary>
        /// Unit vector pointing at the angle in degrees.
        /// </summary>
        public static Vector2 AngleToVector2(this float angle)
        {
            return PriraviaUtils.DegreeToVector2(angle);
        }

        /// <summary>
        /// The value divided by each coordinate of the vector.
        /// </summary>
        public static Vector2 DividedBy(this float value, Vector2 vector)
        {
            return new Vector2(value / vector.x, value / vector.y);
        }

        /// <summary>
        /// A time in seconds as minutes, seconds and hundredths: 83.456 gives "01:23.45".
        /// </summary>
        public static string ToMinSecMil(this float time)
        {
            int hundredths = Mathf.FloorToInt(time * 100f);
            return string.Format("{0:00}:{1:00}.{2:00}", hundredths / 6000, hundredths / 100 % 60, hundredths % 100);
        }
    }
}
