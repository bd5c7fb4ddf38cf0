/*
 * Base for enemies that can die, revive and reset, with virtual Do2 hooks for subclasses. Death
 * moves the object to the Default layer, sets the animator's Fading flag and stops its sounds.
 * Revival puts it back on the Enemies layer and clears the flag. Disabling marks the enemy for
 * reset, so the next enable restores its starting position and calls ResetMonster. Enemies that
 * belong to an attack pattern start dead and revive only when the pattern's fade-in completes.
 */
using Fabric;
using Priravia.Behaviours.AttackPatterns;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public abstract class MonsterEnemy : MainBehaviourModule
    {
        protected Animator SpriteAnimator { get; private set; }

        protected SpriteRenderer SpriteRenderer { get; private set; }

        public bool IsAttackElement { get; private set; }

        public bool Alive { get; private set; }

        private bool needReset;
        private Vector3 initPosition;

        protected override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            SpriteRenderer = GetComponent<SpriteRenderer>();
            SpriteAnimator = GetComponent<Animator>();

            var patternElement = GetComponent<IAttackPatternElement>();

            IsAttackElement = patternElement != null;

            initPosition = transform.position;

            Alive = true;

            // Sounds are registered before the subclass hook runs, so Do2_Awake can already rely
            // on them.
            RegisterSelfSound(AllSounds);
            Do2_Awake();

            // Attack pattern elements die right after setup and are revived by the pattern's
            // fade-in event, not by enabling.
            if ( IsAttackElement ) 
            {
                patternElement.PatternElementFadeInComplete += ResetAlive;
                Die();
            }
        }
        protected virtual void Do2_Awake()
        {
        }

        public override void Do1_OnEnable()
        {
            Do2_OnEnable();

            // Ordinary enemies are shown and revived on every enable; pattern elements keep
            // whatever state they had.
            if (!IsAttackElement)
            {
                SpriteRenderer.enabled = true;

                ResetAlive();
            }

            if (needReset)
            {
                needReset = false;

                transform.position = initPosition;

                ResetMonster();
            }
        }

        protected virtual void Do2_OnEnable()
        {
        }

        public override void Do1_OnDisable()
        {
            needReset = true;

            // The ?. skips the call when no EventManager instance exists.
            EventManager.Instance?.PostEvent(AllSounds, EventAction.StopSoundEvent, gameObject);

            Do2_OnDisable();
        }

        protected virtual void Do2_OnDisable()
        {
        }

        protected virtual void ResetMonster()
        {
        }

        protected sealed override void Do1_OnRunningUpdate()
        {
            if (Running)
                SpriteAnimator.Unpause();
            else
                SpriteAnimator.Pause();

            Do2_OnRunningUpdate();
        }

        protected virtual void Do2_OnRunningUpdate()
        {
        }

        public sealed override void Do1_FixedUpdate()
        {
            // Subclass movement runs only while alive.
            if (Alive)
                Do2_FixedUpdate();
        }

        protected virtual void Do2_FixedUpdate()
        {
        }

        public void Die()
        {
            // Guarded so a repeated Die call does nothing, and Do1_Die runs once per death.
            if (Alive)
            {
                Alive = false;

                gameObject.layer = (int) Layer.Default;

                SpriteAnimator.SetBool("Fading", true);

                EventManager.Instance.PostEvent(AllSounds, EventAction.StopSoundEvent, gameObject);

                // Pattern elements keep rendering after death while their Fading flag is set.
                if (!IsAttackElement) SpriteRenderer.enabled = false;

                Do1_Die();
            }
        }

        protected virtual void Do1_Die()
        {
        }

        private void ResetAlive()
        {
            Alive = true;

            gameObject.layer = (int) Layer.Enemies;

            SpriteAnimator.SetBool("Fading", false);
        }

        protected abstract string AllSounds { get; }
    }
}
