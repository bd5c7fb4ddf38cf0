/*
 * Destroys a wall when an object tagged "Enemy Boar" collides with it. Breaking happens at once:
 * the sprite is hidden, the object moves to the Default layer, particles and a registered sound
 * play, and a timer starts. Each fixed update then checks the timer and destroys the object when
 * it runs out.
 */
using Fabric;
using Priravia.Engine.Core;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class BreakableWall : MainBehaviourModule
    {
        const float BREAK_TIMER = 3f;

        private bool broken;

        private SpriteRenderer spriteRenderer;
        private ParticleSystem breakParticles;

        private Priravia.Timers.Timer timer;

        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            spriteRenderer = this.GetComponent<SpriteRenderer>();
            breakParticles = this.GetComponent<ParticleSystem>();
            RegisterParticleSystem(breakParticles);
            RegisterSelfSound("Sfx/BreakableWall");
            // Created with 0.1, but restarted with BREAK_TIMER in Break. It is only checked once
            // broken is true.
            timer = CreateTimer(.1f);
        }

        public sealed override void Do1_FixedUpdate()
        {
            if (broken)
            {
                if (timer.IsDone())
                {
                    // Destruction waits for the 3-second timer so the break particles and sound
                    // can play on this object.
                    Destroy(this.gameObject);
                }
            }
        }

        private void Break()
        {
            // The broken flag turns repeated collisions into no-ops, so the timer and sound start
            // only once.
            if (!broken)
            {
                broken = true;
                // The wall leaves its original layer while it lingers with the sprite disabled.
                gameObject.layer = (int)Priravia.Engine.Tools.Layer.Default;
                spriteRenderer.enabled = false;
                breakParticles.Play();
                timer.Start(BREAK_TIMER);
                EventManager.Instance.PostEvent("Sfx/BreakableWall", this.gameObject);
            }
        }

        protected void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.CompareTag("Enemy Boar"))
            {
                Break();
            }
        }
    }
}
