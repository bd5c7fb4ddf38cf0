using UnityEngine;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// A ResizingObject that plays a sound when it gets triggered.
    /// The sound is paused and resumed along with the running state.
    /// </summary>
    public class ResizingBigGate : ResizingObject
    {
        [SerializeField]
        private GameObject soundGameObject;

        [SerializeField]
        private string sound = string.Empty;

        protected sealed override void Do3_Awake()
        {
            // With no sound object assigned, sound events attach to the gate itself.
            if (soundGameObject == null) {
                soundGameObject = gameObject;
            }
        }

        #region overrides

        /// <summary>
        /// Pauses and resumes the triggered sound along with the running state instead of stopping
        /// it, so it continues where it left off.
        /// </summary>
        protected sealed override void Do1_OnRunningUpdate() {
            if (Running) {
                Fabric.EventManager.Instance.PostEvent(sound, Fabric.EventAction.UnpauseSound, soundGameObject);
            }
            else {
                Fabric.EventManager.Instance.PostEvent(sound, Fabric.EventAction.PauseSound, soundGameObject);
            }
        }

        protected sealed override void Do2_OnTriggered()
        {
            // Posted after the resize has started in the base class's Do1_OnTriggered.
            Fabric.EventManager.Instance.PostEvent(sound, soundGameObject);
        }
                
        #endregion
    }
}
