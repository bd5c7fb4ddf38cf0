using Priravia.Engine.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// The laser behaviour from the arm on the last phase of Boss03 that shots a laser
    /// </summary>
    public class Boss3bLaser : MainBehaviourModule
    {
        /// <summary>
        /// Local X offsets of the beam and the tip from the laser origin; the laser grows toward
        /// negative X.
        /// </summary>
        private const float
            BEAM_OFFSET = -3f, TIP_OFFSET = -8f;
        /// <summary>
        /// Lengths in local units; START_LENGTH is about half of MAX_LENGTH.
        /// </summary>
        public const float
            MIN_LENGTH = .1f, START_LENGTH = 12.25f, MAX_LENGTH = 24.4f, MAX_CLASH_OFFSET = 12.15f;

        private Fading.CustomFloatValueFade customFade;
        private Fading.SizeFade sizeFade;
        private Variation.HeightVariation hightVar;

        private Transform beamChild, tipChild;

        private List<Fading.SpriteOpacityFade> opacityFades = new List<Fading.SpriteOpacityFade>();

        private ParticleSystem laserParticles;

        /// <summary>
        /// registeredPercent is the length the fade grows to; it starts at 1, the full length.
        /// </summary>
        private float percent, registeredPercent = 1f;

        protected sealed override bool StartsActive() => true;

        protected sealed override void Do1_Awake()
        {
            customFade = GetComponent<Fading.CustomFloatValueFade>();
            sizeFade = GetComponent<Fading.SizeFade>();
            hightVar = GetComponent<Variation.HeightVariation>();

            sizeFade.FadeInComplete += delegate
            {
                hightVar.Active = true;
            };

            Transform sprites = this.GetChildWithName("LaserBase");
            opacityFades.Add(sprites.GetComponent<Fading.SpriteOpacityFade>());

            beamChild = this.GetChildWithName("LaserBeam");
            opacityFades.Add(beamChild.GetComponent<Fading.SpriteOpacityFade>());

            tipChild = this.GetChildWithName("LaserTip");
            opacityFades.Add(tipChild.GetComponent<Fading.SpriteOpacityFade>());

            laserParticles = this.GetChildWithName("LaserParticles").GetComponent<ParticleSystem>();
            laserParticles.SetEmissionEnabled(false);
            RegisterParticleSystem(laserParticles);
        }

        public sealed override void Do1_Start()
        {
            sizeFade.SetCurrentValueToMin();

            foreach (Fading.SpriteOpacityFade fade in opacityFades)
            {
                fade.SetCurrentValueToMin();
            }

            laserParticles.Play(true);
            // Collapses the beam to MIN_LENGTH until it fires.
            SetLength(0);

            // Set the act of setting the length to custom fade here
            customFade.CurrentValueChanged += FadeInUpdate;
        }

        /// <summary>
        /// Fire the laser
        /// </summary>
        public void Fire(float fadeInTime)
        {
            laserParticles.SetEmissionEnabled(true);
            sizeFade.FadeIn(fadeInTime);

            // This decides the final length of the lenght
            registeredPercent = percent;
            SetLength(0);
            customFade.FadeIn(fadeInTime);

            foreach (Fading.SpriteOpacityFade fade in opacityFades)
            {
                fade.FadeIn(fadeInTime);
            }
        }

        /// <summary>
        /// Fire the laser without any transition time
        /// </summary>
        public void FireInstantly()
        {
            laserParticles.SetEmissionEnabled(true);

            sizeFade.SetCurrentValueToMax();
            // Turned on here directly because the FadeInComplete event that normally does it is
            // skipped.
            hightVar.Active = true;

            foreach (Fading.SpriteOpacityFade fade in opacityFades)
            {
                fade.SetCurrentValueToMax();
            }
        }

        /// <summary>
        /// Set the length of the laser with a percentage you can also go out the boundings and
        /// can be more than 100%
        /// </summary>
        public void SetLength(float percent)
        {
            this.percent = percent;

            // Calculate length
            float length = Mathf.LerpUnclamped(MIN_LENGTH, MAX_LENGTH, percent);

            // Set root position and scale
            beamChild.SetLocalPositionX(BEAM_OFFSET - length / 2);
            beamChild.SetLocalScaleX(length);

            // Set tip position
            tipChild.SetLocalPositionX(TIP_OFFSET - length);
        }

        private void FadeInUpdate()
        {
            // Grows the beam as a fraction of the saved length, from 0 up to registeredPercent
            // when the fade ends at its maximum.
            SetLength(registeredPercent * customFade.CurrentValue);
        }

        /// <summary>
        /// Deactivate the beam with an animation
        /// </summary>
        public void Disappear(float fadeOutTime)
        {
            laserParticles.SetEmissionEnabled(false);
            // The size holds for 90% of the time and then shrinks in the last 10%, while the
            // sprites fade over the whole time.
            sizeFade.WaitAndFadeOut(fadeOutTime * 0.9f,fadeOutTime*0.1f);

            foreach (Fading.SpriteOpacityFade fade in opacityFades)
            {
                fade.FadeOut(fadeOutTime);
            }
        }

        /// <summary>
        /// Deactivate the beam with another animation
        /// </summary>
        public void FinalFade(float fadeOutTime)
        {
            laserParticles.SetEmissionEnabled(false);
            registeredPercent = 1;

            customFade.SetCurrentValueToMax();
            // The fade starts at its old maximum and rises to 2.5, so with registeredPercent at 1
            // the beam grows to 2.5 times MAX_LENGTH while it fades.
            customFade.MaxValue = 2.5f;
            customFade.FadeIn(fadeOutTime);

            sizeFade.FadeOut(fadeOutTime);

            foreach (Fading.SpriteOpacityFade fade in opacityFades)
            {
                // The sprites stay fully visible for 70% of the time and fade in the last 30%.
                fade.WaitAndFadeOut(fadeOutTime*0.7f, fadeOutTime * 0.3f);
            }
        }

        public bool IsFading() => sizeFade.IsFading();
    }
}
