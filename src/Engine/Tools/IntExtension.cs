using UnityEngine;

namespace Priravia.Engine.Tools
{
    public static class IntExtension
    {
        /// <summary>
        /// A volume percentage (0 to 100) as decibels from -80 (silence) to 0 (full volume).
        /// </summary>
        public static float PercentToDb80(this int percent)
        {
            if (percent <= 0)
                return -80f;
            return Mathf.Max(-80f, 20f * (float)System.Math.Log10(percent / 100f));
        }
    }
}
