using System.Collections.Generic;
using UnityEngine;

using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// The passage to the reward zone.
    /// </summary>
    public class Portal : MainBehaviourModule
    {
        /// <summary>
        /// Portals register by their serialized index into a fixed static table, so at most three
        /// portals can be live at once, one per slot.
        /// </summary>
        private const int MAX_PORTAL = 3;
        private static readonly Portal[] portals = new Portal[MAX_PORTAL];

        /// <summary>
        /// Must stay inside the table bounds; two portals with the same index overwrite each
        /// other's slot in Awake.
        /// </summary>
        [Range(0, MAX_PORTAL - 1), SerializeField]
        private int portalIndex;

        private bool open = false;

        // Components of the portal
        private Animator         spriteAnimator;
        private SizeVariation    spriteSizeVar;
        private SpriteOpacityFade spriteOpacityFade;
        private Resize           spriteResize;

        private OpacityVariation lightOpacityVar;
        private SizeVariation    lightSizeVar;
        private SpriteOpacityFade lightOpacityFade;
        private Resize           lightResize;

        private Transform  particlesTransform;
        private List<SizeFade> particlesSizeFade = new List<SizeFade>();

        // Update the open state of the portals in the current layout.
        public static void UpdatePortals()
        {
            Level level = (Level)GameEngine.Instance.CurrentLayout;

            // Empty slots stay null after a portal is destroyed, so every reader of this table has
            // to skip nulls.
            foreach (Portal p in portals)
            {
                /* Sometimes the Player does die in a weird state and one portal will be hidden
                 * with InstantOpen() while another will be animating with Open() when we load
                 * the new level. The portal that was animating will then be destroyed without
                 * having been show. We need to ignore these. */
                if (p != null && p.gameObject.activeInHierarchy)
                {
                    // Going through the property means only a real change of state fires the layer
                    // switch, sound and animator trigger.
                    p.Open = level.PortalOpen(p.Index);
                }
            }
        }

        #region Properties

        /// <summary>
        /// Returns a fresh copy with empty slots removed, so callers can't write into the static
        /// table.
        /// </summary>
        public static IList<Portal> Portals {
            get {
                var ret = new List<Portal>(portals);
                ret.RemoveAll(x => x == null);
                return ret;
            }
        }

        public int Index { get; private set; }

        public bool Open {
            get {
                return open;
            }

            private set {
                // Setting the same value again does nothing, so no duplicate sound events or
                // animator triggers are posted.
                if (open != value) {
                    open = value;

                    if (open) {
                        // The portal only sits on the player trigger layer while open, so a closed
                        // portal can't be entered.
                        gameObject.layer = (int)Layer.PlayerTriggers;

                        // Animate
                        spriteOpacityFade.FadeIn();
                        lightResize.FadeIn();
                        lightOpacityFade.SetCurrentValueToMax();
                        
                        Fabric.EventManager.Instance.PostEvent(
                            AuraSound,
                            gameObject
                        );
                        
                        if (spriteAnimator != null) {
                            spriteAnimator.SetTrigger("Opening");
                        }
                    }
                    else {
                        gameObject.layer = (int)Layer.Default;

                        // Immediately close
                        spriteOpacityFade.FadeOut();
                        lightResize.FadeOut();
                        
                        // Stops the looping aura started on opening; the close itself plays no
                        // closing sound, which only Shrink posts.
                        Fabric.EventManager.Instance.PostEvent(
                            AuraSound,
                            Fabric.EventAction.StopSound,
                            gameObject
                        );
                        
                        if (spriteAnimator != null) {
                            spriteAnimator.SetTrigger("Closed");
                        }
                    }
                }
            }
        }

        protected virtual string AuraSound {
            get { return "Sfx/Portal/Aura"; }
        }

        protected virtual string ClosingSound {
            get { return "Sfx/Portal/Closing"; }
        }
        #endregion

        #region Awake and Start
        protected sealed override bool StartsActive() {
            return true;
        }
        protected sealed override void Do1_Awake() {
            // Initialize portal
            Index = portalIndex;
            // The last portal to wake with a given index owns that slot.
            portals [Index] = this;

            // Get the components on children objects
            Transform animSprite = this.GetChildWithTag ("AnimatedSprite");
            // The animator is optional, and every use checks it for null; the sprite and light
            // fades are required.
            spriteAnimator = animSprite.GetComponent<Animator> ();
            spriteSizeVar = animSprite.GetComponent<SizeVariation>();
            spriteOpacityFade = animSprite.GetComponent<SpriteOpacityFade>();
            spriteResize = animSprite.GetComponent<Resize>();

            Transform lightChild = this.GetChildWithTag ("LightChild");
            lightOpacityVar = lightChild.GetComponent<OpacityVariation>();
            lightSizeVar = lightChild.GetComponent<SizeVariation>();
            lightOpacityFade = lightChild.GetComponent<SpriteOpacityFade>();
            lightResize = lightChild.GetComponent<Resize>();

            particlesTransform = this.GetChildWithTag ("ParticlesChild");

            if (particlesTransform != null) {
                foreach (Transform child in particlesTransform) {
                    // One SizeFade per direct child of the particles object, all faded together.
                    particlesSizeFade.Add(child.GetComponent<SizeFade>());
                }
            }
            
            // Register to events
            spriteResize.FadeInComplete += OnSpriteExtendComplete;
            spriteResize.FadeOutComplete += OnSpriteShrinkComplete;

            lightResize.FadeInComplete += OnLightExtendComplete;
            lightResize.FadeOutComplete += OnLightShrinkComplete;

            lightOpacityFade.FadeInComplete += OnLightFadeInComplete;

        }

        /// <summary>
        /// Skipped when there is no animator, in which case particles stay off after Start.
        /// </summary>
        public sealed override void Do1_OnEnable() {
            if (spriteAnimator != null) {
                // Set particles active only when the open animation starts. This shouldn't
                // cause too much lag during laoding period.
                spriteAnimator.GetBehaviour<StateMachines.StandardStateBehaviour>().StateEnter += OnOpenAnimationStart;
            }
        }

        public sealed override void Do1_Start()
        {
            // Initialize light's parameters
            spriteOpacityFade.SetCurrentValueToMin();
            lightResize.SetCurrentValueToMin();
            lightOpacityFade.SetCurrentValueToMin();

            /* The particles are deactivated here and re-activated when the open animation
             * starts, so that they don't interfere with the rest of the portal's animation.
             */
            if (particlesTransform != null) {
                // Done in Start rather than Awake so the children could be gathered first.
                particlesTransform.gameObject.SetActive(false);
            }
        }

        protected sealed override void OnDestroy() {
            // Clears the slot by index so UpdatePortals and Portals never see a destroyed portal.
            portals[Index] = null;
        }
        #endregion

        #region General API
        public bool IsOpen() {
            return Open;
        }

        /// <summary>
        /// Starts the exit sequence: once the sprite has shrunk, OnSpriteShrinkComplete completes
        /// the level.
        /// </summary>
        public void Shrink() {
            Fabric.EventManager.Instance.PostEvent(
                AuraSound,
                Fabric.EventAction.StopSound,
                gameObject
            );
            
            Fabric.EventManager.Instance.PostEvent(
                ClosingSound,
                gameObject
            );

            // Size variation is stopped first so it doesn't fight the shrinking resize.
            spriteSizeVar.Active = false;
            spriteResize.FadeOut();
        }
        #endregion

        #region Animation related
        /// <summary>
        /// The level is completed here, after the sprite finishes shrinking, not when Shrink is
        /// called.
        /// </summary>
        private void OnSpriteShrinkComplete() {
            lightSizeVar.Active = false;
            lightResize.FadeOut();

            ((Level)GameEngine.Instance.CurrentLayout).LevelComplete();

            if (particlesTransform != null) {
                foreach (SizeFade s in particlesSizeFade) {
                    s.FadeOut();
                }
            }
        }

        private void OnLightShrinkComplete() {
            lightOpacityVar.Active = false;
            lightOpacityFade.SetCurrentValueToMin();
        }

        private void OnSpriteExtendComplete() {
            // Resume size variation animation
            spriteSizeVar.Active = true;
        }

        private void OnLightExtendComplete() {
            // Resume size variation animation
            lightSizeVar.Active = true;
        }

        private void OnLightFadeInComplete() {
            // Resume opacity variation animation
            lightOpacityVar.Active = true;
        }

        /**
         * We activate the particles emitters here to avoid interfering with the rest
         * of the portal's animation.
         */
        private void OnOpenAnimationStart() {
            if (particlesTransform != null) {
                particlesTransform.gameObject.SetActive(true);

                foreach (SizeFade s in particlesSizeFade) {
                    s.SetCurrentValueToMin();
                    s.FadeIn();
                }
            }
        }
        #endregion

        #region Visibility methods
        public void HideInstantly() {
            // Deactivating skips the Open setter, so open keeps its old value until the next Show
            // or UpdatePortals.
            gameObject.SetActive(false);
        }

        public void Show() {
            // Only acts when the portal is hidden, so calling it again on a visible portal doesn't
            // restart the grow animation.
            if (!gameObject.activeInHierarchy) {
                gameObject.SetActive(true);

                // Don't want the size variation to happen right now because we are fading in
                // We will re-enable it when the first fade in completes.
                spriteSizeVar.Active = false;
                lightOpacityVar.Active = false;

                // Start small (in case the portal was on when leaving the layout) and grow
                spriteResize.SetCurrentValueToMin();
                lightResize.SetCurrentValueToMin();
                lightOpacityFade.SetCurrentValueToMax();

                spriteResize.FadeIn();
                lightResize.FadeIn();

                // Applied after the grow fades have started, so opening effects join the grow-in
                // instead of replacing it.
                Open = ((Level)GameEngine.Instance.CurrentLayout).PortalOpen(Index);
            }
        }

        public void ShowInstantly() {
            // Unlike Show, no grow animation and no open-state refresh.
            gameObject.SetActive(true);
        }
        #endregion
    }
}
