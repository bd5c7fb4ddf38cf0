using UnityEngine;

namespace Priravia.Engine.Tools
{
    /// <summary>
    /// Be aware this will not prevent a non singleton constructor
    ///   such as `T myT = new T();`
    /// To prevent that, add `protected T () {}` to your singleton class.
    /// 
    /// As a note, this is made as MonoBehaviour because we need Coroutines.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {

        private static T instance;

        protected Singleton()
        { }

        /// <summary>
        /// Access singleton instance through this propriety.
        /// </summary>
        public static T Instance
        {
            // Finds an existing scene instance, or creates a persistent object for it on first
            // access.
            get
            {
                // Thread safe...
                lock (lockObject)
                {
                    if (instance == null)
                    {

                        // Check if an instance was destroyed because of the application being closed
                        if (quitting)
                        {
                            Debug.LogWarning("[Singleton] Instance '" + typeof(T).Name +
                                "' already destroyed on application quit." +
                                " Won't create again - returning null.");
                            // Once any instance has been destroyed, callers must handle a null
                            // result.
                            return null;
                        }

                        // Search for existing instance.
                        T[] instances = FindObjectsOfType<T>();
                        if (instances.Length > 0)
                        {
                            instance = instances[0];

                            if (instances.Length > 1)
                            {
                                Debug.LogError("[Singleton] Something went really wrong" +
                                    " - there should never be more than 1 singleton!" +
                                    " Reopening the scene might fix it.");
                                // With duplicates, the first one found is used and the rest are
                                // left in place.
                                return instance;
                            }
                        }

                        // Create new instance if one doesn't already exist.
                        if (instance == null)
                        {
                            // Need to create a new GameObject to attach the singleton to.
                            var singletonObject = new GameObject();
                            instance = singletonObject.AddComponent<T>();
                            singletonObject.name = "[Singleton] " + typeof(T).Name;

                            // Make instance persistent.
                            DontDestroyOnLoad(singletonObject);
                        }
                    }

                    return instance;
                }
            }
        }
        private static object lockObject = new object();

        private static bool quitting = false;
        public static bool Quitting
        {
            get { return quitting; }
        }

        /// <summary>
        /// Register a component.
        /// </summary>
        public static C RegisterComponent<C>() where C : Component
        {
            return Instance.GetOrAddComponent<C>();
        }


        /// <summary>
        /// Any destruction sets quitting, not only shutdown, so Instance returns null from then on
        /// for every singleton of this type.
        /// </summary>
        protected void OnDestroy()
        {
            quitting = true;
        }
    }
}
