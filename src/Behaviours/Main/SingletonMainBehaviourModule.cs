using UnityEngine;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// Holds the most recently awakened instance of T in a static Instance; a later Awake replaces
    /// it, and SetInstance lets any instance claim it again. Destroyed is true whenever Instance
    /// compares equal to null, and GameObject reads through Instance, so it needs an instance to be
    /// set.
    /// </summary>
    public abstract class SingletonMainBehaviourModule<T> : MainBehaviourModule where T : SingletonMainBehaviourModule<T>
    {
        public static T Instance { get; private set; }

        public static bool Destroyed
        {
            get { return Instance == null; }
        }

        public static GameObject GameObject
        {
            get { return Instance.gameObject; }
        }

        protected sealed override void Do1_Awake()
        {
            Instance = (T)this;
            Do2_Awake();
        }

        protected sealed override void OnDestroy()
        {
            // Only the current instance clears Instance when destroyed.
            if (ReferenceEquals(Instance, this))
                Instance = null;
            Do1_OnDestroy();
        }

        public void SetInstance() {
            Instance = (T)this;
        }

        protected virtual void Do2_Awake() { }

        protected virtual void Do1_OnDestroy() { }
    }
}
