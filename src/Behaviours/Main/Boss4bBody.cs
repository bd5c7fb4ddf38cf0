/*
 * Drives the boss body's visuals: an opacity fade behind the Visible property, a position fade for
 * travel, a vertical bob, and two arms. Each arm has an angle fade, an angle sway and a particle
 * system. Do1_Awake gathers these parts and hooks their fade events, so the bob pauses while the
 * body travels. It also makes each arm stop swaying while it turns and show its particles only
 * once fully raised. Callers drive it through FadeIn, FadeOut, MoveTo, CastingSpell and the
 * IsFading, IsMoving and IsMovingArms queries.
 */
using System.Collections.Generic;
using UnityEngine;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.Main
{

    public class Boss4bBody : MainBehaviourModule
    {

        /// <summary>
        /// Seconds used by FadeIn and FadeOut when no duration is passed.
        /// </summary>
        const float DEFAULT_FADE_TIME = 2f; 

        private SharedMaterialOpacityFade opacityFade;
        private PositionFade positionFade;
        private VerticalVariation verticalVar;
        /// <summary>
        /// The three arm lists are filled together in Do1_Awake, left arm then right arm, so index
        /// 0 is the left arm in each of them.
        /// </summary>
        private List<AngleFade> armAngleFades = new List<AngleFade>();
        private List<AngleVariation> armAngleVars = new List<AngleVariation>();
        private List<ParticleSystem> armParticles = new List<ParticleSystem>();
        private ParticleSystem bodyParticles;

        /// <summary>
        /// Starts true, so the body begins shown; FadeOut(0f) is how a caller hides it at once.
        /// </summary>
        private bool visible = true;
        public bool Visible
        {
            get { return visible; }
            private set
            {
                // Only a real change starts a fade, so FadeIn on a body that is already visible
                // just stores the new fade time.
                if (visible != value)
                {
                    visible = value;
                    opacityFade.Fade(visible);
                    bodyParticles.SetEmissionEnabled(visible, false);
                }
            }
        }

        private bool castingSpell;
        public bool CastingSpell
        {
            get { return castingSpell; }

            // True raises both arms and false lowers them; the handlers wired in Do1_Awake then
            // switch particles and sway at the right points of each fade.
            set
            {
                if (castingSpell != value)
                {
                    castingSpell = value;


                    foreach (AngleFade armFader in armAngleFades)
                    {
                        armFader.Fade(castingSpell);
                    }
                }
            }
        }
        


        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            // get components
            opacityFade = GetComponent<SharedMaterialOpacityFade>();
            positionFade = GetComponent<PositionFade>();
            verticalVar = GetComponent<VerticalVariation>();
            // Body particles live on a child tagged "ParticlesChild"; each arm is looked up the
            // same way below.
            bodyParticles = GetComponent<Transform>().GetChildWithTag("ParticlesChild").GetComponent<ParticleSystem>();
            RegisterParticleSystem(bodyParticles);

            // stop variation while moving
            positionFade.FadeInStart += delegate
            {
                // The bob is stopped for the whole trip and restarted from the arrival point once
                // the position fade completes.
                verticalVar.StopVariation();
            };
            positionFade.FadeInComplete += delegate
            {
                verticalVar.ResetVariationAndActivate(true, true);
            };

            // get arms
            foreach (Transform arm in new List<Transform>
            {
                GetComponent<Transform>().GetChildWithName("BadLeftArm"),
                GetComponent<Transform>().GetChildWithName("BadRightArm")
            })
            {
                AngleFade fader = arm.GetComponent<AngleFade>();
                AngleVariation angleVar = arm.GetComponent<AngleVariation>();
                ParticleSystem particles = arm.GetChildWithTag("ParticlesChild").GetComponent<ParticleSystem>();
                armAngleFades.Add(fader);
                armAngleVars.Add(angleVar);
                armParticles.Add(particles);

                // init particles
                particles.SetEmissionEnabled(false, false);
                RegisterParticleSystem(particles);

                // hide particles if moving
                fader.FadeInStart += delegate
                {
                    // While an arm is raised its sway stays stopped; it is reset and reactivated
                    // only after the arm has been lowered fully.
                    angleVar.StopVariation();
                };
                fader.FadeInComplete += delegate
                {
                    particles.SetEmissionEnabled(true, false);
                };
                fader.FadeOutStart += delegate
                {
                    particles.SetEmissionEnabled(false, false);
                };
                fader.FadeOutComplete += delegate
                {
                    angleVar.ResetVariationAndActivate(true, true);
                };

            }

            // init sprites
            foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
            {
                // Every child sprite shares the opacity fade's material, so one fade changes them
                // all together; the root object's own renderer is left as it is.
                if (sr.gameObject != gameObject)
                    sr.sharedMaterial = opacityFade.Material;
            }

        }


        public sealed override void Do1_Start()
        {
            // Emission on the arm systems is still off here, so playing them shows nothing until
            // an arm is raised.
            bodyParticles.Play();

            foreach (ParticleSystem particle in armParticles)
            {
                particle.Play();
            }
        }


        public void FadeIn(float fadeInTime = DEFAULT_FADE_TIME)
        {
            opacityFade.FadeInTime = fadeInTime;
            Visible = true;
        }

        public void FadeOut(float fadeOutTime = DEFAULT_FADE_TIME)
        {
            opacityFade.FadeOutTime = fadeOutTime;
            Visible = false;
        }

        public void SpecialFadeIn(AnimationCurve animationCurve, float fadeInTime = DEFAULT_FADE_TIME)
        {
            // The custom-curve flag is set to true here, and nothing in this class sets it back to
            // false.
            opacityFade.UseCustomCurve = true;
            opacityFade.CustomCurve = animationCurve;
            FadeIn(fadeInTime);
        }

        public void MoveTo(Vector2 position, float moveTime)
        {
            // MaxValue is the target of the position fade, and FadeIn starts the trip, which fires
            // the handlers that pause and restart the bob.
            positionFade.MaxValue = position;
            positionFade.FadeIn(moveTime);
        }

        public void SetPosition(Vector2 position)
        {
            // Teleports without a fade, and the bob is restarted only if it was already running,
            // so a stopped bob stays stopped.
            transform.SetGlobalPosition2D(position);

            // restart frame var
            if (verticalVar.Active)
            {
                verticalVar.ResetVariation(false, false);
            }
        }

        public bool IsFading()
        {
            return opacityFade.IsFading();
        }

        public bool IsMovingArms()
        {
            // CastingSpell starts both arm fades in the same call, and only the state of index 0
            // is reported.
            return armAngleFades[0].IsFading(); // we just check the left one
        }

        public bool IsMoving()
        {
            return positionFade.IsFading();
        }
        

        /// <summary>
        /// Raises only the left arm to the given angle and enables its particles right away.
        /// castingSpell is not changed, so setting CastingSpell to false afterwards has no effect
        /// and does not lower this arm.
        /// </summary>
        public void LeftArmCast(float fadeInTime, float angle)
        {
            AngleFade fader = armAngleFades[0];
            ParticleSystem particles = armParticles[0];
            fader.MaxValue = angle;
            fader.FadeIn(fadeInTime);
            particles.SetEmissionEnabled(true, false);
        }


    }
}
