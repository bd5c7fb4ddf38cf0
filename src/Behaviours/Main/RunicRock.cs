/*
 * Each runic rock registers in a shared static list. A single static counter tracks, across all
 * rocks, how many player-collider overlaps are under way. Entering any rock activates the shared
 * HiddenBlocksFader and dims every rock's light. When the counter falls back to zero, the fader's
 * timer starts. ActivateAll brings every rock's light back, and each rock's animator pauses and
 * resumes with its Running state.
 */
using System.Collections.Generic;
using UnityEngine;

using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Move;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.Main
{
    public class RunicRock : MainBehaviourModule
    {
        private static readonly List<RunicRock> instances = new List<RunicRock>();
        private static int playerCount = 0;
        private static int PlayerCount {
            get {
                return playerCount;
            }

            set {
                if (playerCount != value) {
                    playerCount = value;

                    // Reached only when the value actually changes. For example, leaving the last
                    // overlapped rock takes the count from 1 to 0 and starts the timer once.
                    if (playerCount == 0) {
                        SingletonMainBehaviourModule<HiddenBlocksFader>.Instance.StartTimer();
                    }
                }
            }
        }

        #region API

        public static void ActivateAll() {
            foreach (RunicRock instance in instances) {
                instance.spriteAnimator.SetTrigger("Activate");
                instance.opacityFade.FadeIn();
            }
        }

        public static void DeactivateAll() {
            foreach (RunicRock instance in instances) {
                instance.spriteAnimator.SetTrigger("Deactivate");
                // The light is set to full opacity first, so the fade out always starts from the
                // maximum, even if the light was still fading in.
                instance.opacityFade.SetCurrentValueToMax();
                instance.opacityFade.FadeOut();
            }
        }
        #endregion

        private Animator spriteAnimator;
        private SpriteOpacityFade opacityFade;

        #region CodedBehaviour overrides
        protected override bool StartsActive() {
            return true;
        }

        protected sealed override void Do1_Awake() {
            instances.Add(this);

            spriteAnimator = GetComponent<Animator>();
            opacityFade = this.GetChildWithTag("LightChild").GetComponent<SpriteOpacityFade>();
        }

        protected sealed override void OnDestroy() {
            instances.Remove(this);
            // This writes the field rather than the property, so resetting the count here never
            // starts the fader's timer.
            playerCount = 0;
        }

        protected sealed override void Do1_OnRunningUpdate() {
            if (Running) {
                spriteAnimator.Unpause();
            }
            else {
                spriteAnimator.Pause();
            }
        }
        #endregion

        #region Unity API overrides
        protected void OnTriggerEnter2D(Collider2D collider) {
            if (collider.gameObject.CompareTag("PlayerCollider")) {
                // The count is shared by all rocks. Stepping from one rock into an overlapping
                // neighbour goes 1, 2, 1 and never reaches zero, so the timer does not start.
                ++PlayerCount;
                SingletonMainBehaviourModule<HiddenBlocksFader>.Instance.Activate();
                DeactivateAll();
            }
        }

        protected void OnTriggerExit2D(Collider2D collider) {
            if (collider.gameObject.CompareTag("PlayerCollider")) {
                --PlayerCount;
            }
        }
        #endregion
    }
}
