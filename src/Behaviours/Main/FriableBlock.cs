/*
 * Runs a crumbling block through three stages driven by one timer: untouched, breaking and broken.
 * A player landing on it starts a one-second wobble with spore particles. After that the sprite
 * and collider are hidden, and a two-second timer runs before the whole object is destroyed. A
 * boar contact skips the wobble and breaks the block at once, even mid-wobble. The breaking flag
 * tells the shared timer which stage its expiry ends.
 */
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Tools;
using Priravia.Timers;
using UnityEngine;
using Fabric;

namespace Priravia.Behaviours.Main
{
    public class FriableBlock : MainBehaviourModule
    {
        private const float BREAK_TIMER = 1f;

        private const float DESTROY_TIMER = 2f;

        private const float BOTTOM_MARGIN = -0.01f;

        private Timer timer;

        private Transform spriteTransform;
        private Transform colliderTransform;

        private HorizontalVariation horizontalVar;
        private VerticalVariation verticalVar;

        private ParticleSystem sporeParticles;

        private bool breaking;

        private float bottom;

        protected override bool StartsActive()
        {
            return false;
        }

        protected sealed override void Do1_Awake()
        {
            // Bottom edge with a -0.01 margin; a player contact counts only when the collision's
            // MaxY lies above it.
            bottom = transform.Bottom(BOTTOM_MARGIN);
            timer = CreateTimer(BREAK_TIMER);

            // Components
            colliderTransform = this.GetChildWithTag("ColliderChild");

            spriteTransform = this.GetChildWithTag("AnimatedSprite");
            spriteTransform.GetComponent<SpriteRenderer>().sprite = FriableBlocksRandomizer.GetRandomSprite();

            horizontalVar = spriteTransform.GetComponent<HorizontalVariation>();
            verticalVar = spriteTransform.GetComponent<VerticalVariation>();

            sporeParticles = GetComponent<ParticleSystem>();
            RegisterParticleSystem(sporeParticles);

            RegisterSelfSound("Sfx/FriableBlock");
        }

        public sealed override void Do1_FixedUpdate()
        {
            if (timer.IsDone())
            {
                // breaking is true only for the first expiry. That expiry ends the wobble and
                // restarts the timer, and the next one destroys the object.
                if (breaking) Break();
                else Destroy(gameObject);
            }

        }

        private void Break()
        {
            breaking = false;

            spriteTransform.gameObject.SetActive(false);
            colliderTransform.gameObject.SetActive(false);

            timer.Start(DESTROY_TIMER);
        }

        protected void OnCollisionEnter2D(Collision2D collision)
        {
            // After the block breaks, Active is true and breaking is false, so no later contact of
            // either kind matches either branch.
            if (!Active && collision.gameObject.CompareTag("Player") && collision.MaxY() > bottom)
            {
                Active = true;

                horizontalVar.Active = true;
                verticalVar.Active = true;

                sporeParticles.Play();
                sporeParticles.SetEmissionEnabled(true);

                breaking = true;
                timer.Start();

                EventManager.Instance.PostEvent("Sfx/FriableBlock/Destroy", gameObject);
            }
            else if ((!Active || breaking) && collision.gameObject.CompareTag("Enemy Boar"))
            {
                // The destroy sound from the player-started wobble is stopped, so the
                // instant-destroy sound posted below replaces it.
                if (breaking) // Boar collision while the block is already destroying
                    EventManager.Instance.PostEvent("Sfx/FriableBlock/Destroy", EventAction.StopSound, gameObject);
                else
                {
                    Active = true;
                    sporeParticles.Play();
                    sporeParticles.SetEmissionEnabled(true);
                }

                // Moves the spore effect's playback forward by the break time, as if the
                // one-second wobble had already played.
                sporeParticles.time = BREAK_TIMER;

                Break();

                EventManager.Instance.PostEvent("Sfx/FriableBlock/InstantDestroy", gameObject);
            }
        }
    }
}
