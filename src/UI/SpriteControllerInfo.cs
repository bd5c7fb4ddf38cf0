/*
 * Construction data for sprite controllers: an object name that keys the shared animation list,
 * animation names whose first entry is the start, and an optional size.
 */
using UnityEngine;

namespace Priravia.UI
{
    public sealed class SpriteControllerInfo
    {
        public readonly string objectName;
        public readonly string[] animationNames;

        public readonly Vector2 size;
        public readonly bool setSize;

        public SpriteControllerInfo(string objectName, params string[] animationNames)
        {
            this.objectName = objectName;
            this.animationNames = animationNames;
        }

        /// <summary>
        /// Only this constructor sets setSize; the other leaves size at zero and unused.
        /// </summary>
        public SpriteControllerInfo(string objectName, Vector2 size, params string[] animationNames) : this(objectName, animationNames)
        {
            this.size = size;
            this.setSize = true;
        }
    }
}
