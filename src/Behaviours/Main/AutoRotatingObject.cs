/*
 * Auto-rotating object whose sound event path is serialized, so each instance can set its own
 * sound in the inspector.
 */
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class AutoRotatingObject : Priravia.Behaviours.Main.AbstractAutoRotatingObject
    {
        [SerializeField]
        private string sound = "Sfx/Mechanisms/RotatingCubeAuto2";

        public sealed override string Sound
        {
            get { return sound; }
        }
    }
}
