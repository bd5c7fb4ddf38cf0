// Stand-in for the Unity engine: Behaviour, a component that can be enabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool isEnabled = true;

        // OnEnable was called and OnDisable not since.
        internal bool enableCalled;

        /// <summary>Only enabled behaviours get Start and the update messages; changing it on an
        /// active object calls OnEnable or OnDisable.</summary>
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObject != null) EngineLoop.RefreshComponent(this);
            }
        }

        // Sets the flag with no message (copies and prefabs).
        internal void SetEnabledSilently(bool value) => isEnabled = value;
    }
}
