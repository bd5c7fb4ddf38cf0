/*
 * Plays a one-shot explosion: Explode starts the particles and, only if they are not already
 * playing, grows a collider child on the Enemies layer while its sprite blinks in. When that size
 * fade-in completes, the collider returns to the Default layer at minimum size; Start applies the
 * same reset for the initial state.
 */
using Priravia.Behaviours.Fading;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Boss3LaserExplosion : MainBehaviourModule
    {
        private ParticleSystem particles;
        private SpriteOpacityFade colliderOpacityFade;
        private SizeFade colliderSizeFade;

        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            particles = GetComponent<ParticleSystem>();
            RegisterParticleSystem(particles);

            Transform colliderTrans = this.GetChildWithName("Collider");
            colliderOpacityFade = colliderTrans.GetComponent<SpriteOpacityFade>();
            colliderSizeFade = colliderTrans.GetComponent<SizeFade>();

            // Subscribed in Awake, before Start calls the handler directly.
            colliderSizeFade.FadeInComplete += OnColliderFadeInComplete;
        }

        public sealed override void Do1_Start()
        {
            colliderOpacityFade.SetCurrentValueToMin();
            OnColliderFadeInComplete();
        }

        public void Explode()
        {
            // Calls during a running explosion are ignored, so the collider is not restarted
            // mid-grow.
            if (!particles.isPlaying)
            {
                particles.Play(true);
                colliderSizeFade.gameObject.layer = (int)Layer.Enemies;
                colliderSizeFade.FadeIn();
                colliderOpacityFade.BlinkIn();
            }
        }

        public void OnColliderFadeInComplete()
        {
            colliderSizeFade.gameObject.layer = (int)Layer.Default;
            colliderSizeFade.SetCurrentValueToMin();
        }
    }
}
