using UnityEngine;

using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Assets.Scripts.Priravia.Behaviours.Main
{
    /// <summary>
    /// ShockWave with a CollisionNotifier on a mask. The Player dies when touching
    /// both the ShockWave and the mask at the same time.
    /// </summary>
    public class ShockWaveWithMask : global::Priravia.Behaviours.Main.ShockWave
    {
        [SerializeField]
        private CollisionNotifier collisionNotifier;

        private bool inContact = false;
        /// <summary>
        /// Setter fires the death check only on a change, so repeat enter events don't kill twice.
        /// </summary>
        public bool InContact {
            get {
                return inContact;
            }
            set {
                if (inContact != value) {
                    inContact = value;
                    OnStateChange();
                }
            }
        }

        private bool maskInContact = false;
        public bool MaskInContact {
            get {
                return maskInContact;
            }
            set {
                if (maskInContact != value) {
                    maskInContact = value;
                    OnStateChange();
                }
            }
        }

        protected sealed override void Do2_Awake() {
            // The mask's trigger events arrive through the notifier, not through Unity callbacks
            // on this object.
            collisionNotifier.TriggerEnter += OnCustomTriggerEnter2D;
            collisionNotifier.TriggerExit += OnCustomTriggerExit2D;
        }

        private void OnStateChange() {
            // Death needs both contacts at once; touching only the wave or only the mask is
            // harmless.
            if (inContact && maskInContact)
            {
                // Always kills the first player, whichever player collider triggered the contact.
                global::Priravia.Behaviours.Main.Player.FirstPlayer().Die();
            }
        }

        #region Unity API overrides

        /// <summary>
        /// This one is for entering the ShockWave's own Collider.
        /// </summary>
        /// <param name="collider">Collider.</param>
        protected void OnTriggerEnter2D(Collider2D collider) {
            // Only the player collider tag counts; other colliders leave the contact state alone.
            if (collider.CompareTag("PlayerCollider")) {
                InContact = true;
            }
        }

        /// <summary>
        /// This one is for leaving the ShockWave's own Collider.
        /// </summary>
        /// <param name="collider">Collider.</param>
        protected void OnTriggerExit2D(Collider2D collider) {
            if (collider.CompareTag("PlayerCollider")) {
                InContact = false;
            }
        }

        /// <summary>
        /// CollisionNotifier's TriggerEnter actually calls this method.
        /// </summary>
        /// <param name="collider">Collider.</param>
        protected void OnCustomTriggerEnter2D(Collider2D collider) {
            // The mask mirrors the wave's own enter and exit handling through the notifier.
            if (collider.CompareTag("PlayerCollider")) {
                MaskInContact = true;
            }
        }

        /// <summary>
        /// CollisionNotifier's TriggerExit actually calls this method.
        /// </summary>
        /// <param name="collider">Collider.</param>
        protected void OnCustomTriggerExit2D(Collider2D collider) {
            if (collider.CompareTag("PlayerCollider")) {
                MaskInContact = false;
            }
        }
        #endregion

    }
}
