/*
 * Switches a torch's light sprite, particle emission and aura sound together. Start leaves it dark
 * with emission off, FadeIn lights it, starts emission and plays the aura, and FadeOut reverses
 * all three.
 */
using Priravia.Behaviours.Fading;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Boss2Torch : MainBehaviourModule
    {
        private SpriteOpacityFade lightFade;
        private ParticleSystem particles;

        protected override bool StartsActive()
        {
            return true;
        }

        /// <summary>
        /// Both children are found by tag, and the particle system is registered with the base
        /// module as soon as the torch wakes.
        /// </summary>
        protected sealed override void Do1_Awake()
        {
            lightFade = this.GetChildWithTag("LightChild").GetComponent<SpriteOpacityFade>();
            particles = this.GetChildWithTag("ParticlesChild").GetComponent<ParticleSystem>();
            RegisterParticleSystem(particles);
        }

        public override void Do1_Start()
        {
            lightFade.SetCurrentValueToMin();
            particles.SetEmissionEnabled(false, false);
        }

        public void FadeIn()
        {
            lightFade.FadeIn();
            particles.SetEmissionEnabled(true, false);
            Fabric.EventManager.Instance.PostEvent("Sfx/Boss2/TorchAura", gameObject);
        }

        public void FadeOut()
        {
            lightFade.FadeOut();
            particles.SetEmissionEnabled(false, false);
            Fabric.EventManager.Instance.PostEvent("Sfx/Boss2/TorchAura", Fabric.EventAction.StopSound, gameObject);
        }
    }
}
