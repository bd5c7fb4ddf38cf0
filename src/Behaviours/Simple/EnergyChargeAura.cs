/*
 * Drives a charge aura made of three parts on one object: a sprite opacity fade, a uniform size
 * fade and a particle system on the child tagged ParticlesChild, plus an optional sound. Awake
 * collects these parts and Start calls Disable, so the aura begins invisible, shrunk, silent and
 * without emission. FadeIn and FadeOut move both fades together with the same duration, switch
 * emission on or off, and play or stop the sound. Sound is meant to be set once before use.
 */
using Fabric;
using Priravia.Behaviours.Fading;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
    public class EnergyChargeAura : BehaviourModule
    {
        private SpriteOpacityFade opacityFade;
        private SizeUniformFade sizeFade;
        private ParticleSystem particles;
        private string sound = null;


        #region public : Settings

        public string Sound
        {
            get { return sound; }
            set
            {
                // Only the first assignment sticks; assigning the same value again is silent,
                // while a different value logs an error and keeps the old one.
                if (sound == null)
                    sound = value;
                else if (sound != value)
                    Debug.LogError("Error : Can't change the sound of an EnergyChargeAura after it was assigned.");
            }
        }

        #endregion // public : Settings

        #region BehaviourModule

        protected override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            opacityFade = GetComponent<SpriteOpacityFade>();
            sizeFade = GetComponent<SizeUniformFade>();
            // Requires a child tagged ParticlesChild that carries a ParticleSystem; it is then
            // registered with the base module.
            particles = this.GetChildWithTag("ParticlesChild").GetComponent<ParticleSystem>();
            RegisterParticleSystem(particles);
        }

        public sealed override void Do1_Start()
        {
            // Starting disabled means nothing shows until a caller runs FadeIn.
            Disable();
        }

        #endregion // BehaviourModule

        #region public : Fading

        public void FadeIn(float fadeInTime)
        {
            // Both fades are snapped to their minimum first, so every fade-in starts from
            // invisible and smallest size, even if a fade-out is still running.
            opacityFade.SetCurrentValueToMin();
            opacityFade.FadeIn(fadeInTime);
            sizeFade.SetCurrentValueToMin();
            sizeFade.FadeIn(fadeInTime);
            particles.SetEmissionEnabled(true);
            if (!sound.IsEmpty())
                this.PlaySound(sound);
        }

        public void FadeOut(float fadeOutTime)
        {
            // Unlike FadeIn, this starts from the current values, so an interrupted fade-in
            // shrinks from wherever it reached.
            opacityFade.FadeOut(fadeOutTime);
            sizeFade.FadeOut(fadeOutTime);
            particles.SetEmissionEnabled(false);
            if (!sound.IsEmpty())
                this.StopSound(sound);
        }

        public void Disable()
        {
            // The running fades are stopped before the snap to minimum, so they do not keep
            // changing the values afterwards.
            opacityFade.StopFade(true);
            opacityFade.SetCurrentValueToMin();
            sizeFade.StopFade(true);
            sizeFade.SetCurrentValueToMin();
            particles.SetEmissionEnabled(false);
            if (!sound.IsEmpty())
                this.StopSound(sound);
        }

        public bool IsFading()
        {
            // Reports only the opacity fade; the size fade is not checked.
            return opacityFade.IsFading();
        }

        #endregion // public : Fading

    }

} // Priravia.Behaviours.Simple
