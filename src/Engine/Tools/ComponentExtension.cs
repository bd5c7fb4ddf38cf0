using UnityEngine;

namespace Priravia.Engine.Tools
{
    public static class ComponentExtension
    {
        /// <summary>
        /// The first direct child of the component's object with this name, or null.
        /// </summary>
        public static Transform GetChildWithName(this Component component, string name)
        {
            foreach (Transform child in component.transform)
                if (child.name == name)
                    return child;
            return null;
        }

        /// <summary>
        /// The first direct child of the component's object with this tag, or null.
        /// </summary>
        public static Transform GetChildWithTag(this Component component, string tag)
        {
            foreach (Transform child in component.transform)
                if (child.CompareTag(tag))
                    return child;
            return null;
        }
    }
}
