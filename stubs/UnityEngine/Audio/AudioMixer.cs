// Stand-in for the Unity engine: AudioMixer (UnityEngine.Audio), a mixer asset that keeps its exposed values (no sound is made).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>Sets an exposed parameter; every name is taken as exposed.</summary>
        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        /// <summary>False when the parameter was never set.</summary>
        public bool GetFloat(string name, out float value)
        {
            return floats.TryGetValue(name, out value);
        }
    }
}
