/*
 * Runs a singleton companion sprite that travels through a MoveTo component and flips to face the
 * way it is moving. While it travels, its idle horizontal and vertical bobbing is switched off,
 * and the bobbing is restarted when MoveTo raises StopMoving. The FollowMode property swaps MoveTo
 * between two settings sets: the follow settings are captured at Awake and the normal settings are
 * derived from them. GoToPortal reroutes the StopMoving handler so that arrival parents the sprite
 * to the portal, shrinks it, deactivates it and then shrinks the portal. Opacity is handled by a
 * fade plus an opacity variation, and the variation is paused while the sprite is hidden or fading
 * out.
 */
using Fabric;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Bou : SingletonMainBehaviourModule<Bou>
    {
        /// <summary>
        /// Minimum horizontal travel between two frames that changes facing. Smaller per-frame
        /// jitter leaves flipX unchanged.
        /// </summary>
        private const float BOU_MOVE_THRESHOLD = 0.03125f;

        private Portal exitPortal;

        private MoveTo MoveTo;
        private SpriteRenderer spriteRenderer;
        private Animator animator;
        private HorizontalVariation horizontalVar;
        private VerticalVariation verticalVar;
        private OpacityVariation opacityVar;
        private Resize resize;
        private SpriteOpacityFade opacityFade;

        /// <summary>
        /// Taken from the MoveTo component's own configuration in Do2_Awake, so it reflects
        /// whatever that component was set up with.
        /// </summary>
        private MoveToSettings moveToFollowSettings;
        /// <summary>
        /// Derived from the follow settings in Do2_Awake and replaced wholesale by GoMenuMode.
        /// </summary>
        private MoveToSettings moveToNormalSettings;

        /// <summary>
        /// X position recorded in the previous Do1_Update, used to measure per-frame horizontal
        /// movement.
        /// </summary>
        private float LastX;

        /// <summary>
        /// Starts true because the settings MoveTo holds at Awake are the ones stored as
        /// moveToFollowSettings.
        /// </summary>
        private bool followMode = true;

        private bool FollowMode
        {
            get
            {
                return this.followMode;
            }

            set
            {
                // Settings are reloaded only on an actual change, so assigning the current mode
                // again does nothing.
                if (this.followMode != value)
                {
                    this.followMode = value;
                    MoveTo.LoadSettings(this.followMode ? moveToFollowSettings : moveToNormalSettings);
                }
            }
        }

        protected override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do2_Awake()
        {
            spriteRenderer = this.GetComponent<SpriteRenderer>();
            animator = this.GetComponent<Animator>();

            MoveTo = this.GetComponent<MoveTo>();
            horizontalVar = this.GetComponent<HorizontalVariation>();
            verticalVar = this.GetComponent<VerticalVariation>();
            opacityVar = this.GetComponent<OpacityVariation>();

            this.resize = this.GetComponent<Resize>();
            this.opacityFade = this.GetComponent<SpriteOpacityFade>();
            // This and the two MoveTo subscriptions below are made once, in Awake; only GoToPortal
            // later swaps a handler.
            this.opacityFade.FadeInComplete += OnFadeInComplete;

            MoveTo.StartMoving += OnStartMoving;
            MoveTo.StopMoving += OnStopMoving;

            moveToFollowSettings = MoveTo.GetSettings();
            // Keeps the follow settings' maxSpeed and acceleration, and sets the first two values
            // to 0 and the next two to 3.125.
            moveToNormalSettings = new MoveToSettings(0f, 0f, 3.125f, 3.125f, moveToFollowSettings.maxSpeed, moveToFollowSettings.acceleration);

            LastX = transform.position.x;
        }

        /// <summary>
        /// Freezes the animator whenever the module stops running and resumes it when running
        /// again.
        /// </summary>
        protected sealed override void Do1_OnRunningUpdate()
        {
            if (this.Running)
            {
                this.animator.Unpause();
            }
            else
            {
                this.animator.Pause();
            }
        }

        public sealed override void Do1_Update()
        {
            // Facing is only updated while MoveTo reports movement. For example, x going from 1.00
            // to 1.05 gives xDiff 0.05, which is above 0.03125, so flipX becomes true, the same as
            // TurnRight.
            if (MoveTo.Moving)
            {
                float xDiff = transform.position.x - LastX;
                if (xDiff > BOU_MOVE_THRESHOLD)
                {
                    spriteRenderer.flipX = true;
                }
                else if (-xDiff > BOU_MOVE_THRESHOLD)
                {
                    spriteRenderer.flipX = false;
                }
            }
            // Recorded every frame, even when idle, so the first moving frame measures only one
            // frame's travel.
            LastX = transform.position.x;
        }

        private void OnStartMoving()
        {
            // Bobbing would add to the travel offset, so it is suspended for the move.
            horizontalVar.Active = false;
            verticalVar.Active = false;
            animator.SetTrigger("Mouv");
        }

        private void OnStopMoving()
        {
            // Restarts bobbing after a normal stop. This handler is detached while a portal move
            // is in progress.
            horizontalVar.ResetVariationAndActivate(false, true);
            verticalVar.ResetVariationAndActivate(false, true);
            animator.SetTrigger("Idle");
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
            // Resets both variations after the jump using the same flags as on stop, but without
            // the activate call.
            horizontalVar.ResetVariation(false, true);
            verticalVar.ResetVariation(false, true);
        }

        public void GoToPortal(Portal portal)
        {
            exitPortal = portal;
            // Arrival at the portal must run the portal sequence instead of the idle handling.
            // OnStopMoving is not subscribed again anywhere in this class.
            MoveTo.StopMoving -= OnStopMoving;
            MoveTo.StopMoving += OnMoveToPortalComplete;
            // Portal travel uses the normal settings rather than the follow ones.
            FollowMode = false;
            MoveTo.Follow(portal);
        }

        private void OnMoveToPortalComplete()
        {
            MoveTo.StopMoving -= OnMoveToPortalComplete;
            // Parenting makes the sprite share the portal's transform during the shrink.
            transform.SetParent(exitPortal.transform);
            // The handler removes itself on completion, so each GoToPortal call triggers exactly
            // one shrink step.
            resize.FadeOutComplete += OnShrinkComplete;
            resize.FadeOut();
        }

        private void OnShrinkComplete()
        {
            resize.FadeOutComplete -= OnShrinkComplete;
            // Bou is hidden before the portal itself starts shrinking.
            gameObject.SetActive(false);
            exitPortal.Shrink();
        }

        public void FollowPlayer()
        {
            FollowMode = true;
            MoveTo.Follow(Player.FirstPlayer());
        }

        public void MoveToward(Vector2 pos)
        {
            FollowMode = false;
            MoveTo.MoveToward(pos);
        }


        public void GoMenuMode()
        {
            // Menu mode copies the follow settings except for the first value (0) and the last two
            // (62.5 and 46.875). If Bou is currently following, the new set is only applied on the
            // next switch to normal mode through FollowMode.
            moveToNormalSettings = new MoveToSettings(0f, moveToFollowSettings.stopStartMargin, moveToFollowSettings.slowDistance, moveToFollowSettings.minSpeed, 62.5f, 46.875f);
            if (!FollowMode)
            {
                MoveTo.LoadSettings(moveToNormalSettings);
            }
        }

        public void StopMove()
        {
            MoveTo.StopMove();
        }

        public bool IsMoving()
        {
            return MoveTo.Moving;
        }

        public void TurnLeft()
        {
            spriteRenderer.flipX = false;
        }

        public void TurnRight()
        {
            spriteRenderer.flipX = true;
        }

        public void SetInvisible()
        {
            // The variation is stopped first so it no longer drives the opacity that is being
            // forced to its minimum.
            opacityVar.Active = false;
            opacityFade.SetCurrentValueToMin();
        }

        public void SetVisible()
        {
            opacityFade.SetCurrentValueToMax();
            // The opacity is restored before the variation is restarted from it.
            opacityVar.ResetVariationAndActivate(false, true);
        }

        public void FadeIn(float fadeInTime)
        {
            opacityFade.FadeIn(fadeInTime);
        }

        public void FadeOut(float fadeOutTime)
        {
            // The variation is stopped for the whole fade-out. It is resumed only by
            // OnFadeInComplete after a later FadeIn.
            opacityVar.Active = false;
            opacityFade.FadeOut(fadeOutTime);
        }

        /// <summary>
        /// Raised by the opacity fade once a fade-in ends, and subscribed in Do2_Awake.
        /// </summary>
        private void OnFadeInComplete()
        {
            opacityVar.ResetVariationAndActivate(false, true);
        }

        public bool IsFading()
        {
            return opacityFade.IsFading();
        }

        public void SetCutsceneLayerMode(bool active)
        {
            // Moves the sprite between the "Cutscene Foreground" and "Effects" sorting layers.
            spriteRenderer.sortingLayerName = active ? "Cutscene Foreground" : "Effects";
        }

        public void GoImmobile()
        {
            // Stops the bobbing like a move start, but sets the "Immobile" trigger instead of
            // "Mouv".
            horizontalVar.Active = false;
            verticalVar.Active = false;
            animator.SetTrigger("Immobile");
        }

        /// <summary>
        /// Plays the travel animation and stops the bobbing without any actual MoveTo movement.
        /// </summary>
        public void GoFakeMoving()
        {
            OnStartMoving();
        }
    }
}
