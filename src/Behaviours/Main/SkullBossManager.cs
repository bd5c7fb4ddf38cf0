using UnityEngine;

using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// Base manager for the skulls (laser bosses), handling their skull, aura,
    /// energy orb and laser animations.
    /// </summary>
    public abstract class SkullBossManager<T> : SingletonMainBehaviourModule<T> where T : SkullBossManager<T>
    {
        protected Transform skullChild;
        protected VerticalVariation verticalVar;
        protected HorizontalVariation horizontalVar;

        protected Transform bulletSpawnLocation;

        protected Resize laserResize;
        protected ParticleSystem laserParticles;
        
        protected SpriteOpacityFade laserEnergyOrbOpacityFade;
        protected SizeUniformFade laserEnergyOrbSizeFade;
        protected ParticleSystem laserEnergyParticles;

        protected PositionFade topPositionFade;
        protected AngleFade topAngleFade;
        protected AngleFade botAngleFade;
        protected AngleVariation botAngleVar;
        protected SpriteColorFade topAuraColorFade;
        protected SpriteOpacityFade topAuraOpacityFade;
        protected OpacityVariation topAuraOpacityVar;

        protected sealed override bool StartsActive() {
            return true;
        }

        protected sealed override void Do2_Awake() {
            // The child layout is fixed: an Enemy child holds the skull; inside it another Enemy
            // child is the top skull, whose own Enemy child is the bottom skull.
            skullChild = this.GetChildWithTag("Enemy");
            verticalVar = skullChild.GetComponent<VerticalVariation>();
            horizontalVar = skullChild.GetComponent<HorizontalVariation>();

            bulletSpawnLocation = skullChild.GetChildWithName("BulletSpawnLocation");

            Transform laserChild = skullChild.GetChildWithTag("Enemy Laser");
            laserResize = laserChild.GetComponent<Resize>();

            Transform laserParticlesChild = skullChild.GetChildWithTag("ParticlesChild");
            laserParticles = laserParticlesChild.GetComponent<ParticleSystem>();
            // Emission starts off here; InitParticles in Start then plays the systems so later
            // emission toggles take effect.
            laserParticles.SetEmissionEnabled(false, false);
            // Registered so the module can manage these systems along with its running state.
            RegisterParticleSystem(laserParticles);

            Transform laserEnergyOrbChild = skullChild.GetChildWithName("LaserEnergyOrb");
            laserEnergyOrbOpacityFade = laserEnergyOrbChild.GetComponent<SpriteOpacityFade>();
            laserEnergyOrbSizeFade = laserEnergyOrbChild.GetComponent<SizeUniformFade>();

            Transform laserEnergyParticlesChild = laserEnergyOrbChild.GetChildWithTag("ParticlesChild");
            laserEnergyParticles = laserEnergyParticlesChild.GetComponent<ParticleSystem>();
            laserEnergyParticles.SetEmissionEnabled(false, false);
            RegisterParticleSystem(laserEnergyParticles);

            Transform topSkull = skullChild.GetChildWithTag("Enemy");
            topPositionFade = topSkull.GetComponent<PositionFade>();
            topAngleFade = topSkull.GetComponent<AngleFade>();

            Transform botSkull = topSkull.GetChildWithTag("Enemy");
            botAngleFade = botSkull.GetComponent<AngleFade>();
            botAngleVar = botSkull.GetComponent<AngleVariation>();

            Transform topAuraChild = topSkull.GetChildWithTag("LightChild");
            topAuraColorFade = topAuraChild.GetComponent<SpriteColorFade>();
            topAuraOpacityFade = topAuraChild.GetComponent<SpriteOpacityFade>();
            topAuraOpacityVar = topAuraChild.GetComponent<OpacityVariation>();

            Do3_Awake();
        }

        protected virtual void Do3_Awake() { }

        public sealed override void Do1_Start()
        {
            // This is hacky. Unity don't like when emission is disabled AND Play() was
            // never called. SetEmissionEnabled() will call particleSystem.enableEmission but
            // "Emission module automatic population will not happen until playback is started."
            InitParticles();

            // The orb and laser are reset to hidden before the current values are captured as
            // minimums.
            DisableEnergyOrb();
            DisableLaser();

            // Take the current values as minimum values.
            topPositionFade.MinValue = topPositionFade.CurrentValue;
            topAngleFade.MinValue = topAngleFade.CurrentValue;
            botAngleFade.MinValue = botAngleFade.CurrentValue;
            topAuraOpacityFade.MinValue = topAuraOpacityFade.CurrentValue;

            Do2_Start();
        }

        /// <summary>
        /// This is hacky. Unity don't like when emission is disabled AND Play() was
        /// never called. SetEmissionEnabled() will call particleSystem.enableEmission but
        /// "Emission module automatic population will not happen until playback is started."
        /// </summary>
        public void InitParticles()
        {
            // Play is only called when not already playing, so calling this again doesn't restart
            // the systems.
            if (!laserParticles.isPlaying) {
                laserParticles.Play();
            }
            if (!laserEnergyParticles.isPlaying) {
                laserEnergyParticles.Play();
            }
        }

        protected virtual void Do2_Start() { }
        protected bool IsSkullFading() {
            // Only the top angle fade is checked; the other skull fades share its time and are
            // taken as finishing together.
            return topAngleFade.IsFading();
        }

        /// <summary>
        /// Reset the botAngle to 0 in case we paused fade in/out with skull holding its sarcophagus (botAngle != 0).
        /// </summary>
        protected void RestartSkullVars() {
            // Bottom variation cycle 0 starts at angle 0, matching the closed pose after a fade.
            botAngleVar.Cycle = 0;
            // The aura opacity restarts from the middle of its cycle rather than the start.
            topAuraOpacityVar.Cycle = 0.5f; // This one has a special value to make the cycle logical.
            // Variations are turned back on only here, so after SkullFadeIn they stay off until
            // this is called.
            botAngleVar.Active = true;
            topAuraOpacityVar.Active = true;
        }

        #region Skull Fades
        /// <summary>
        /// <param name="fadeInTime">Fade in time.</param>
        /// <param name="skullFadeInCurve">Skull animation fade in animation curve.</param>
        /// <param name="topAngle">Max angle of the top skull.</param>
        /// <param name="botAngle">Max angle of the bot skull.</param>
        /// </summary>
        protected void SkullFadeIn(float fadeInTime, AnimationCurve skullFadeInCurve, float topAngle, float botAngle) {
            // Make the skull still while the sarcophagus is opening.
            botAngleVar.Active = false;
            topAuraOpacityVar.Active = false;

            // Maximum angles are set per call, so each fade-in can open the skull to a different
            // pose.
            topAngleFade.MaxValue = topAngle;
            botAngleFade.MaxValue = botAngle;

            // Set special fade in effects curves instead of the default ones.
            topAngleFade.CustomCurve = skullFadeInCurve;
            botAngleFade.CustomCurve = skullFadeInCurve;
            topPositionFade.CustomCurve = skullFadeInCurve;
            topAuraOpacityFade.CustomCurve = skullFadeInCurve;

            // Display sarcophagus animation
            topAngleFade.FadeIn(fadeInTime);
            botAngleFade.FadeIn(fadeInTime);
            topPositionFade.FadeIn(fadeInTime);
            topAuraOpacityFade.FadeIn(fadeInTime);
        }

        /// <summary>
        /// <param name="fadeInTime">Fade in time.</param>
        /// <param name="auraFadeInCurve">Skull aura color fade in animation curve.</param>
        /// </summary>
        protected void AuraFadeIn(float fadeInTime, AnimationCurve auraFadeInCurve) {
            // The aura colour has its own curve so it can be timed apart from the skull movement.
            topAuraColorFade.CustomCurve = auraFadeInCurve;
            topAuraColorFade.FadeIn(fadeInTime);
        }

        /// <summary>
        /// <param name="fadeInTime">Fade in time.</param>
        /// <param name="skullFadeInCurve">Skull animation fade in animation curve.</param>
        /// <param name="auraFadeInCurve">Skull aura color fade in animation curve.</param>
        /// <param name="topAngle">Max angle of the top skull.</param>
        /// <param name="botAngle">Max angle of the bot skull.</param>
        /// </summary>
        protected void SkullAndAuraFadeIn(float fadeInTime, AnimationCurve skullFadeInCurve, AnimationCurve auraFadeInCurve, float topAngle, float botAngle) {
            SkullFadeIn(fadeInTime, skullFadeInCurve, topAngle, botAngle);
            AuraFadeIn(fadeInTime, auraFadeInCurve);
        }

        /// <summary>
        /// <param name="fadeOutTime">Fade out time.</param>
        /// <param name="skullFadeOutCurve">Skull animation fade out animation curve.</param>
        /// </summary>
        protected void SkullFadeOut(float fadeOutTime, AnimationCurve skullFadeOutCurve) {
            // Fade-outs go back to the minimums taken in Do1_Start, using the same four fades as
            // the fade-in.
            topAngleFade.CustomCurve = skullFadeOutCurve;
            botAngleFade.CustomCurve = skullFadeOutCurve;
            topPositionFade.CustomCurve = skullFadeOutCurve;
            topAuraOpacityFade.CustomCurve = skullFadeOutCurve;

            topAngleFade.FadeOut(fadeOutTime);
            botAngleFade.FadeOut(fadeOutTime);
            topPositionFade.FadeOut(fadeOutTime);
            topAuraOpacityFade.FadeOut(fadeOutTime);
        }

        /// <summary>
        /// <param name="fadeOutTime">Fade out time.</param>
        /// <param name="auraFadeOutCurve">Skull aura color fade out animation curve.</param>
        /// </summary>
        protected void AuraFadeOut(float fadeOutTime, AnimationCurve auraFadeOutCurve) {
            topAuraColorFade.CustomCurve = auraFadeOutCurve;
            topAuraColorFade.FadeOut(fadeOutTime);
        }

        /// <summary>
        /// <param name="fadeOutTime">Fade out time.</param>
        /// <param name="skullFadeOutCurve">Skull animation fade out animation curve.</param>
        /// <param name="auraFadeOutCurve">Skull aura color fade out animation curve.</param>
        /// </summary>
        protected void SkullAndAuraFadeOut(float fadeOutTime, AnimationCurve skullFadeOutCurve, AnimationCurve auraFadeOutCurve) {
            SkullFadeOut(fadeOutTime, skullFadeOutCurve);
            AuraFadeOut(fadeOutTime, auraFadeOutCurve);
        }
        #endregion

        #region Energy Orb Fades

        /// <summary>
        /// <param name="fadeInTime">Fade in time.</param>
        /// </summary>
        protected void EnergyOrbFadeIn(float fadeInTime) {
            // The orb fades and the particle emission start together; the particles don't wait for
            // the fade.
            laserEnergyOrbOpacityFade.FadeIn(fadeInTime);
            laserEnergyOrbSizeFade.FadeIn(fadeInTime);
            laserEnergyParticles.SetEmissionEnabled(true, false);
        }

        /// <summary>
        /// <param name="fadeOutTime">Fade out time.</param>
        /// </summary>
        protected void EnergyOrbFadeOut(float fadeOutTime) {
            laserEnergyOrbOpacityFade.FadeOut(fadeOutTime);
            laserEnergyOrbSizeFade.FadeOut(fadeOutTime);
            // Emission stops at once while the orb sprite still fades out over fadeOutTime.
            laserEnergyParticles.SetEmissionEnabled(false, false);
        }

        protected void DisableEnergyOrb() {
            // Running fades are stopped before snapping to minimum so a fade in progress can't
            // push the value back up.
            laserEnergyOrbOpacityFade.StopFade(true);
            laserEnergyOrbOpacityFade.SetCurrentValueToMin();
            laserEnergyOrbSizeFade.StopFade(true);
            laserEnergyOrbSizeFade.SetCurrentValueToMin();
            laserEnergyParticles.SetEmissionEnabled(false, false);
        }
        #endregion

        #region Laser Fades
        /// <summary>
        /// <param name="fadeInTime">Fade in time.</param>
        /// <param name="laserFadeInCurve">Laser fade in animation curve.</param>
        /// </summary>
        protected void LaserFadeIn(float fadeInTime, AnimationCurve laserFadeInCurve) {
            laserResize.CustomCurve = laserFadeInCurve;
            laserResize.FadeIn(fadeInTime);
        }

        /// <summary>
        /// <param name="fadeOutTime">Fade out time.</param>
        /// <param name="laserFadeOutCurve">Laser fade out animation curve.</param>
        /// </summary>
        protected void LaserFadeOut(float fadeOutTime, AnimationCurve laserFadeOutCurve) {
            laserResize.CustomCurve = laserFadeOutCurve;
            laserResize.FadeOut(fadeOutTime);
        }
            
        protected void DisableLaser() {
            // Snaps to minimum before hiding so the laser starts small the next time it's enabled.
            laserResize.SetCurrentValueToMin();
            laserResize.StopFade(true);
            // The laser object is turned off here, and no method on this class turns it back on.
            laserResize.gameObject.SetActive(false);
            laserParticles.SetEmissionEnabled(false, false);
        }
        #endregion
    }
}
