/*
 * Finds the particle systems under the arm and keeps them playing with emission off; setting
 * Attacking to true or false turns their emission and the flames-charge sound on or off together.
 */
using Priravia.Engine.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// The arm of the last phase of Boss03 that works in the upsidedown stage
    /// </summary>
    public class Boss3bArm : MainBehaviourModule
    {
        private bool attacking;
        public bool Attacking
        {
            get => attacking;
            set
            {
                // Only a real change reaches the sound and particle calls, so setting the same
                // value again does nothing.
                if (attacking != value)
                {
                    attacking = value;
                    this.SetSoundPlaying("Sfx/Boss3b/FlamesCharge", attacking);

                    foreach (ParticleSystem particles in particles)
                    {
                        particles.SetEmissionEnabled(attacking);
                    }
                }
            }
        }

        private List<ParticleSystem> particles = new List<ParticleSystem>();

        protected sealed override bool StartsActive() => true;

        protected sealed override void Do1_Awake()
        {
            // Fills the existing list in place, which also picks up a system on the tagged child
            // itself.
            this.GetChildWithName("Arm").GetChildWithTag("ParticlesChild").GetComponentsInChildren(particles);
            RegisterParticleSystems(particles);
        }

        public sealed override void Do1_Start()
        {
            foreach (ParticleSystem particles in particles)
            {
                // Emission starts off, so the systems play silently and Attacking only has to
                // switch emission.
                particles.SetEmissionEnabled(false);
                particles.Play();
            }
        }
    }
}
