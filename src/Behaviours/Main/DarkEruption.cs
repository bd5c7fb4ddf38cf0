/*
 * Drives a two-phase eruption hazard. The particle systems start playing in Do1_Start with
 * emission off, so Activate only toggles emission. The beam phase lasts as long as Boss3bManager's
 * beam duration. The flame phase then grows the collider child with a SizeFade and puts it on the
 * Enemies layer for the flame duration. Finally the collider shrinks, and once the fade ends the
 * flame sound stops and the collider returns to the Default layer.
 */
using System.Collections.Generic;
using Fabric;
using Priravia.Behaviours.Fading;
using Priravia.Engine.Tools;
using Priravia.Timers;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class DarkEruption : MainBehaviourModule
    {
        private const float COLLIDER_FADE_IN = .2f;
        private const float COLLIDER_FADE_OUT = .1f;

        private SizeFade colliderSizeFade;
        private ParticleSystem beamParticles;
        private ParticleSystem flameParticles;

        private Timer timer;

        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            colliderSizeFade = this.GetChildWithTag("Enemy Bullet").GetComponent<SizeFade>();
            beamParticles = this.GetChildWithName("BeamParticles").GetComponent<ParticleSystem>();
            // Emission is turned off first so that Play in Do1_Start leaves the system running but
            // not emitting.
            beamParticles.SetEmissionEnabled(false);
            RegisterParticleSystem(beamParticles);
            flameParticles = this.GetChildWithName("FlameParticles").GetComponent<ParticleSystem>();
            flameParticles.SetEmissionEnabled(false);
            RegisterParticleSystem(flameParticles);
            timer = CreateTimer(1f);
        }

        public sealed override void Do1_Start()
        {
            // The collider starts at its minimum size, so it has no reach before activation.
            colliderSizeFade.SetCurrentValueToMin();
            beamParticles.Play();
            flameParticles.Play();
        }

        public void Activate()
        {
            // Each call starts its own coroutine, and overlapping runs share the same timer.
            StartCoroutine(Do1_Activate());
        }

        private IEnumerator<object> Do1_Activate()
        {
            beamParticles.SetEmissionEnabled(true);
            // Both phase lengths are read from Boss3bManager.Instance when each phase starts.
            yield return timer.WaitFor(Boss3bManager.Instance.BeamParticlesDuration);
            this.PlaySound("Sfx/Boss3b/FlamesFire");
            beamParticles.SetEmissionEnabled(false);
            flameParticles.SetEmissionEnabled(true);
            colliderSizeFade.FadeIn(COLLIDER_FADE_IN);
            // The collider joins the Enemies layer only once the flames start.
            colliderSizeFade.gameObject.layer = (int)Priravia.Engine.Tools.Layer.Enemies;
            yield return timer.WaitFor(Boss3bManager.Instance.FlameParticlesDuration);
            flameParticles.SetEmissionEnabled(false);
            colliderSizeFade.FadeOut(COLLIDER_FADE_OUT);
            // Waits for the shrink to finish, so the collider stays on the Enemies layer while it
            // fades out.
            yield return new WaitWhile(colliderSizeFade.IsFading);
            this.StopSound("Sfx/Boss3b/FlamesFire");
            colliderSizeFade.gameObject.layer = (int)Priravia.Engine.Tools.Layer.Default;
        }
    }
}
