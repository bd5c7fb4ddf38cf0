/*
 * Ground that breaks the first time it is triggered: it hides its sprite, moves its object to the
 * Default layer and plays its break particles. The object must have a Triggerable component. The
 * broken flag turns later triggers into no-ops. Its particle system is registered with the base
 * module in Awake.
 */
using Priravia.Behaviours.Fading;
using Priravia.Engine.Tools;
using UnityEngine;
using Tag = Priravia.Engine.Tools.Tag;
using Layer = Priravia.Engine.Tools.Layer;

namespace Priravia.Behaviours.Main
{
    [RequireComponent(typeof(Triggerable))]
    public class NotSoSolidGround : MainBehaviourModule
    {
        private bool broken;
        private SpriteRenderer spriteRenderer;
        private ParticleSystem breakParticles;

        protected override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            breakParticles = GetComponent<ParticleSystem>();

            RegisterParticleSystem(breakParticles);
        }

        public sealed override void OnTriggered()
        {
            // Only the first trigger breaks the ground; later calls do nothing.
            if (!broken)
            {
                broken = true;
                spriteRenderer.enabled = false;
                gameObject.layer = (int)Layer.Default;
                breakParticles.Play();
            }
        }
    }
}
