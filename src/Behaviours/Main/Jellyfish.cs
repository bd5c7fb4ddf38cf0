/*
 * Cycles a jellyfish between idle and attack, using animator state callbacks and one timer.
 * Entering the idle state starts the timer and moves the body to the Default layer. When the timer
 * runs out the Charge trigger fires. Entering the attack state puts the body on the Enemies layer
 * and resets the timer to the full idle length.
 */
using Fabric;
using Priravia.Engine.Tools;
using Priravia.StateMachines;
using Priravia.Timers;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Jellyfish : MainBehaviourModule
    {
        [SerializeField]
        private float idleDuration = 5;

        [SerializeField]
        [Range(0f, 1f)]
        private float startOffset;

        private Animator spriteAnimator;
        private Timer timer;

        protected override bool StartsActive()
        {
            return true;
        }

        private void OnValidate()
        {
            // Keeps inspector values in range: idle time is never negative, and the offset stays
            // between 0 and 1.
            idleDuration = Mathf.Max(0, idleDuration);
            startOffset = Mathf.Clamp01(startOffset);
        }

        protected sealed override void Do1_Awake()
        {
            spriteAnimator = GetComponent<Animator>();

            // The first idle is shortened by the offset to stagger jellyfish: 5 seconds with an
            // offset of 0.4 gives 3 seconds.
            timer = CreateTimer(idleDuration * (1 - startOffset));

            RegisterSelfSound("Sfx/Enemies/Jellyfish");
        }

        public sealed override void Do1_OnEnable()
        {
            spriteAnimator.GetBehaviour<JellyfishStateIdle>().StateEnter += OnIdleAnimationStart;
            spriteAnimator.GetBehaviour<JellyfishStateAtk>().StateEnter += OnAtkAnimationStart;
        }

        public sealed override void Do1_FixedUpdate()
        {
            if (timer.IsDone())
            {
                spriteAnimator.SetTrigger("Charge");
                EventManager.Instance.PostEvent("Sfx/Enemies/Jellyfish/Idle", EventAction.StopSound, gameObject);
                EventManager.Instance.PostEvent("Sfx/Enemies/Jellyfish/Charge", gameObject);
            }
        }

        protected sealed override void Do1_OnRunningUpdate()
        {
            if (Running)
                spriteAnimator.Unpause();
            else
                spriteAnimator.Pause();
        }

        private void OnIdleAnimationStart()
        {
            timer.Start();

            gameObject.layer = (int) Layer.Default;

            EventManager.Instance.PostEvent("Sfx/Enemies/Jellyfish/Idle", gameObject);
        }

        private void OnAtkAnimationStart()
        {
            // Restores the full idle length after the first cycle, so only the first idle is
            // shortened.
            timer.Duration = idleDuration;

            gameObject.layer = (int) Layer.Enemies;

            EventManager.Instance.PostEvent("Sfx/Enemies/Jellyfish/Atk", gameObject);
        }

    }
}
