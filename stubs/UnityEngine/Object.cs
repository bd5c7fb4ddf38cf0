// Stand-in for the Unity engine (UnityEngine.Object): the base of every engine object, with its
// null semantics (a destroyed object equals null), Instantiate, Destroy and the object lookups.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        // Set once the object is destroyed; from then on it compares equal to null.
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed;
            bool yNull = y is null || y.destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// A copy of original. A GameObject is copied with its children and components; references
        /// that point inside the copied hierarchy are moved to the copies, then the copies get Awake
        /// and OnEnable. Any other object (a Material) is copied field by field.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is null || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject gameObject) return (T)(Object)Cloner.CloneHierarchy(gameObject);
            return (T)Cloner.CloneObject(original);
        }

        /// <summary>Destroys obj at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) EngineLoop.QueueDestroy(obj);
        }

        /// <summary>The older name of Destroy.</summary>
        public static void DestroyObject(Object obj) => Destroy(obj);

        /// <summary>Keeps a root object (or the root object of a component) through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? (target as Component)?.gameObject;
            if (!gameObject) return;
            if (gameObject.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            gameObject.SetScene(SceneManager.dontDestroyOnLoad);
        }

        /// <summary>Every component of type T on the active objects of the loaded scenes.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (GameObject gameObject in EngineLoop.Objects)
            {
                if (!gameObject.activeInHierarchy) continue;
                foreach (Component component in gameObject.components)
                {
                    if (component is T t) result.Add(t);
                }
            }
            return result.ToArray();
        }
    }
}
