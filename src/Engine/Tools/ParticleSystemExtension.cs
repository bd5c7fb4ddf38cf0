/*
 * Setters for particle settings that sit behind module structs. The main and emission properties
 * return structs that act as handles onto the live system. Assigning to the local copy changes the
 * system, and assigning directly through the property would not compile. SetEmissionEnabled can
 * also apply to every particle system under the given one.
 */
using UnityEngine;
using Priravia.Engine.Core;

namespace Priravia.Engine.Tools
{
    public static class ParticleSystemExtension
    {
        public static void SetDuration(this ParticleSystem particleSystem, float duration)
        {
            ParticleSystem.MainModule main = particleSystem.main;
            main.duration = duration;
        }

        public static void SetStartLifeTime(this ParticleSystem particleSystem, float lifeTime)
        {
            ParticleSystem.MainModule main = particleSystem.main;
            // The float converts implicitly to a constant MinMaxCurve.
            main.startLifetime = lifeTime;
        }

        public static void SetEmissionEnabled(this ParticleSystem particleSystem, bool enabled, bool withChildren = false)
        {
            if (withChildren)
            {
                // GetComponentsInChildren also returns the component on this object, so the root
                // system is included. Inactive children are skipped by default.
                ParticleSystem[] particleSystems = particleSystem.GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < particleSystems.Length; ++i)
                    particleSystems[i].DoSetEmissionEnabled(enabled);
            }
            else
            {
                particleSystem.DoSetEmissionEnabled(enabled);
            }
        }

        private static void DoSetEmissionEnabled(this ParticleSystem particleSystem, bool enabled)
        {
            ParticleSystem.EmissionModule emission = particleSystem.emission;
            emission.enabled = enabled;
        }

        public static void SetEmissionRateOverTime(this ParticleSystem particleSystem, float rateOverTime)
        {
            ParticleSystem.EmissionModule emission = particleSystem.emission;
            // Replaces any curve with a constant rate.
            emission.rateOverTime = rateOverTime;
        }

        public static void SetStartColor(this ParticleSystem particleSystem, Color color)
        {
            ParticleSystem.MainModule main = particleSystem.main;
            // The Color converts implicitly to a single-colour MinMaxGradient.
            main.startColor = color;
        }

        public static void SetStartColor(this ParticleSystem particleSystem, float r, float g, float b, float a = 1.0f)
        {
            ParticleSystem.MainModule main = particleSystem.main;
            // Alpha defaults to 1, fully opaque.
            main.startColor = new Color(r, g, b, a);
        }
    }
}
