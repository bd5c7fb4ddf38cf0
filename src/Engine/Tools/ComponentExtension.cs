using System.Collections.Generic;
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

        /// <summary>
        /// The component of type C on the component's object, added when it has none.
        /// </summary>
        public static C GetOrAddComponent<C>(this Component component) where C : Component
        {
            C result = component.GetComponent<C>();
            return result != null ? result : component.gameObject.AddComponent<C>();
        }

        /// <summary>
        /// The components of type T on every descendant of the component's object with this tag.
        /// </summary>
        public static List<T> GetAllChildrenComponentsWithTag<T>(this Component component, string tag) where T : Component
        {
            List<T> result = new List<T>();
            foreach (T child in component.GetComponentsInChildren<T>())
                if (child.transform != component.transform && child.CompareTag(tag))
                    result.Add(child);
            return result;
        }
    }
}
