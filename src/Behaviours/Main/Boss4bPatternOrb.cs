/*
 * A pattern orb that idles with offset horizontal and vertical sway while emitting particles,
 * travels to a local position through a position fade, and plays activation particles when used.
 * StartAnimation begins the idle, StopAnimation ends it after the particles die out, and MoveTo
 * stops the sway at once before moving.
 */
using System.Collections.Generic;
using UnityEngine;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Tools;
using Priravia.Timers;

namespace Priravia.Behaviours.Main
{
    public class Boss4bPatternOrb : MainBehaviourModule
    {
        private const float VAR_OFFSET = 0.25f;
        private const float STOP_DELAY = 3f;

        private PositionFade positionFade;
        private HorizontalVariation horizontalVar;
        private VerticalVariation verticalVar;
        private ParticleSystem normalParticles;
        private ParticleSystem activationParticles;
        private Timer timer;

        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected override void Do1_Awake()
        {
            // find refs
            positionFade = GetComponent<PositionFade>();
            horizontalVar = GetComponent<HorizontalVariation>();
            verticalVar = GetComponent<VerticalVariation>();
            normalParticles = GetComponent<Transform>().GetChildWithName("NormalParticles").GetComponent<ParticleSystem>();
            activationParticles = GetComponent<Transform>().GetChildWithName("ActivationParticles").GetComponent<ParticleSystem>();
            // One-second starting duration; it is used only for the STOP_DELAY wait in
            // Do1_Activate.
            timer = CreateTimer(1f);

            // register particles
            RegisterParticleSystem(normalParticles);
            RegisterParticleSystem(activationParticles);
        }

        public override void Do1_Start()
        {
            // Particles play with emission off, so nothing shows until StartAnimation turns
            // emission on.
            normalParticles.SetEmissionEnabled(false, true);
            normalParticles.Play(true);
        }

        public void StartAnimation(int orbIndex, int orbCount)
        {
            // Phase comes from position in the list; for example, index 1 of 4 gives vertical 0.25
            // and horizontal 0.5, while index 3 of 4 gives 0.75 and (0.75 + 0.25) % 1 = 0.
            float orbSpeed = (float)orbIndex / orbCount;
            verticalVar.Cycle = orbSpeed;
            horizontalVar.Cycle = (orbSpeed + VAR_OFFSET) % 1;
            verticalVar.Active = true;
            horizontalVar.Active = true;
            normalParticles.SetEmissionEnabled(true, true);
        }

        public void StopAnimation()
        {
            StartCoroutine(Do1_StopAnimation());
        }

        private IEnumerator<object> Do1_StopAnimation()
        {
            normalParticles.SetEmissionEnabled(false, true);
            // Sway continues until every particle has died, so the orb keeps moving while its
            // trail fades.
            yield return new WaitWhile(normalParticles.IsAlive);
            StopVars();
        }

        public void StopVars()
        {
            horizontalVar.StopVariation();
            verticalVar.StopVariation();
        }

        public void MoveTo(Vector2 localPosition, float fadeTime)
        {
            // Sway stops before the trip so it does not add offset to the travel.
            StopVars();
            positionFade.MaxValue = localPosition;
            positionFade.FadeIn(fadeTime);
        }

        public void Activate(float activationTime)
        {
            StartCoroutine(Do1_Activate(activationTime));
        }
        public IEnumerator<object> Do1_Activate(float activationTime)
        {
            // Activation particles last activationTime, while normal emission stops after a fixed
            // STOP_DELAY of 3 s.
            activationParticles.SetDuration(activationTime);
            activationParticles.Play(true);
            
            yield return timer.WaitFor(STOP_DELAY);
            normalParticles.SetEmissionEnabled(false, true);
        }

        public bool IsMoving()
        {
            return positionFade.IsFading();
        }


    }
}
