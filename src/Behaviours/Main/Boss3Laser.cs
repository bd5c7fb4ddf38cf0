/*
 * Runs a boss laser that first shows as a thin pointer aimed at a target and then widens into a
 * beam that can be armed, stretching each physics step to the first platform in its path. Callers
 * show and aim it with FadeInPointer or FadeInPointerWithVar, re-aim it with RotateTo, arm it with
 * FireLaser and hide it with FadeOut. IsFading reports whether the angle or size animation is
 * still running. The two flags are chained: clearing Visible also clears Activated, and Activated
 * switches the beam's layer, the impact sound and the particle emission together.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Boss3Laser : MainBehaviourModule
    {
        /// <summary>
        /// Offset along the beam direction from the boss; the beam sprite covers the span from this
        /// offset out to the hit point.
        /// </summary>
        private const float RAYCAST_START = 3f;
        private const float LASER_ANGLE = -180; // type -180° for a straight laser beam
        private const float START_ANGLE = 90f;
        private const float APPROACH_ANGLE = 30f;
        private const float POINTER_BLINK_OUT_TIME = .2f;
        /// <summary>
        /// These three times feed BlinkOut in Do_FireLaser as fade-out, pause and fade-in
        /// durations.
        /// </summary>
        private const float POINTER_FADE_OUT_TIME = .1f;
        private const float POINTER_WAIT_TIME = .05f;
        private const float POINTER_FADE_IN_TIME = .05f;
        /// <summary>
        /// Size applied when the pointer appears; FireLaser later sets the size maximum to (1,
        /// width), so this second component is the pointer's thin thickness.
        /// </summary>
        private static readonly Vector2 laserPointerSize = new Vector2(1f, 0.2f);

        private Transform baseChild;
        private Transform beamChild;
        private Transform particlesChild;
        private List<SpriteOpacityFade> opacityFades = new List<SpriteOpacityFade>();
        private List<ParticleSystem> particles = new List<ParticleSystem>();
        private AngleFade angleFade;
        private SizeFade sizeFade;
        private AngleVariation angleVar;
        private VariationInterference varInterference;

        private bool visible;
        private bool activated;

        public bool Visible
        {
            get { return visible; }
            // Acts only on a real change; showing repositions at once so the beam is not drawn at
            // a stale length until the next FixedUpdate, and hiding always disarms.
            private set
            {
                if (visible != value)
                {
                    visible = value;
                    UpdateLaserVisibility();
                    if (visible)
                    {
                        UpdateLaserPosition();
                    } else
                    {
                        Activated = false;
                    }
                }
            }
        }

        public bool Activated
        {
            get { return activated; }
            private set
            {
                if (activated != value)
                {
                    activated = value;
                    UpdateLaserState();
                }
            }
        }

        protected sealed override bool StartsActive()
        {
            return true;
        }

        /// <summary>
        /// The setters skip unchanged values, so the closing calls apply the initial false flags to
        /// the children explicitly.
        /// </summary>
        protected sealed override void Do1_Awake()
        {
            // get components
            angleFade = GetComponent<AngleFade>();
            sizeFade = GetComponent<SizeFade>();
            angleVar = GetComponent<AngleVariation>();
            varInterference = GetComponent<VariationInterference>();

            baseChild = this.GetChildWithName("LaserBase");
            opacityFades.Add(baseChild.GetComponent<SpriteOpacityFade>());
            beamChild = this.GetChildWithName("LaserBeam");
            opacityFades.Add(beamChild.GetComponent<SpriteOpacityFade>());
            particlesChild = this.GetChildWithTag("ParticlesChild");
            // Each direct child of the tagged particles object contributes its ParticleSystem.
            foreach (Transform child in particlesChild)
            {
                particles.Add(child.GetComponent<ParticleSystem>());
            }
            RegisterParticleSystems(particles);

            UpdateLaserPosition();
            UpdateLaserVisibility();
            UpdateLaserState();
        }

        public sealed override void Do1_FixedUpdate()
        {
            if (Visible)
            {
                UpdateLaserPosition();
            }
        }

        private void UpdateLaserPosition()
        {
            // calculate direction
            Vector2 dir = PriraviaUtils.DegreeToVector2(this.transform.eulerAngles.z + LASER_ANGLE);
            // calculate source of raycast to avoid problems with enemy colliders
            Vector2 source = (Vector2)this.transform.position + dir * RAYCAST_START;
            // const raycast to laser particles to avoid false hit points
            RaycastHit2D hit = Physics2D.Raycast(source, dir, float.PositiveInfinity, LayerMasks.Platforms);
            // A miss leaves the beam at its last length. A hit always updates the transforms,
            // since the boss may move even when the hit point stays the same.
            if (hit.collider != null)
            {
                // Example with dist 10: particles sit at local x -10 (the hit), the beam centre at
                // -(10+3)/2 = -6.5 and its scale 7, spanning -3 to -10.
                Vector2 lastHit = hit.point;
                // update beam and particle position (not rotation because the beam stays always horizontal)
                float dist = Vector2.Distance(this.transform.position, lastHit);
                particlesChild.SetLocalPositionX(-dist);
                beamChild.SetLocalPositionX((dist + RAYCAST_START) / -2);
                beamChild.SetLocalScaleX(dist - RAYCAST_START);
            }
        }

        private void UpdateLaserVisibility()
        {
            // Particles are not toggled here; they are controlled through emission in
            // UpdateLaserState.
            baseChild.gameObject.SetActive(Visible);
            beamChild.gameObject.SetActive(Visible);
        }

        private void UpdateLaserState()
        {
            // The beam sits on the Enemies layer only while armed and on Default otherwise.
            beamChild.gameObject.layer = (int)(Activated ? Layer.Enemies : Layer.Default);
            this.SetSoundPlaying("Sfx/Boss3/LaserImpact", Activated);
            foreach (ParticleSystem ps in particles)
            {
                ps.SetEmissionEnabled(Activated);
            }
        }

        private float TargetToAngle(Vector2 target)
        {
            // Angle is measured against Vector2.left, the beam's local direction, and expressed
            // near START_ANGLE so ApproachAngle compares values on the same side.
            return this.transform.AngleToTarget2D(target, Vector2.left).EquivalentAngleCloseTo(START_ANGLE);
        }

        private float ApproachAngle(float targetAngle)
        {
            // Example: target 150 gives delta 60, sign(90-150) = -1, result 120; target 100 gives
            // delta 10 < 30, result 90.
            float deltaAngle = Mathf.Abs(START_ANGLE - targetAngle);
            return (deltaAngle < APPROACH_ANGLE) ? START_ANGLE : targetAngle + APPROACH_ANGLE * Mathf.Sign(START_ANGLE - targetAngle);
        }

        public void FadeInPointer(Vector2 target, float fadeInTime)
        {
            // set target for disappearing
            angleFade.MaxValue = TargetToAngle(target);
            // The pointer sweeps from the approach angle to the target angle over fadeInTime.
            angleFade.MinValue = ApproachAngle(angleFade.MaxValue);
            angleFade.SetCurrentValueToMin();
            angleFade.FadeIn(fadeInTime);
            sizeFade.CurrentValue = laserPointerSize;
            // and fade in
            Visible = true;
            foreach (var opacityFade in opacityFades)
            {
                opacityFade.SetCurrentValueToMin();
                opacityFade.FadeIn(fadeInTime);
            }
        }

        public void FadeInPointerWithVar(Vector2 target, float fadeInTime, float varTime, float varCycle)
        {
            StartCoroutine(Do_FadeInPointerWithVar(target, fadeInTime, varTime, varCycle));
        }

        private IEnumerator<object> Do_FadeInPointerWithVar(Vector2 target, float fadeInTime, float varTime, float varCycle)
        {
            // set target for appearing
            angleFade.MaxValue = TargetToAngle(target);
            // Unlike FadeInPointer there is no sweep; the pointer starts on target and the motion
            // comes from the angle variation.
            angleFade.SetCurrentValueToMax();
            sizeFade.CurrentValue = laserPointerSize;
            // and fade in
            Visible = true;
            foreach (var opacityFade in opacityFades)
            {
                opacityFade.SetCurrentValueToMin();
                opacityFade.FadeIn(fadeInTime);
            }
            // and start movement variation
            angleVar.Cycle = varCycle;
            angleVar.ResetVariationAndActivate(false, true);
            varInterference.Duration = varTime;
            varInterference.StartInterference();
            // Variation stays active until the interference ends, plus one more frame.
            yield return new WaitWhile(varInterference.IsActive);
            yield return null;
            angleVar.Active = false;
        }

        public void FireLaser(float fadeInTime, float width)
        {
            StartCoroutine(Do_FireLaser(fadeInTime, width));
        }

        private IEnumerator<object> Do_FireLaser(float fadeInTime, float width)
        {
            // stop pointer
            foreach (var opacityFade in opacityFades)
            {
                // Both sprites blink with the same timing, so the first one in the list stands for
                // all.
                opacityFade.BlinkOut(POINTER_FADE_OUT_TIME, POINTER_WAIT_TIME, POINTER_FADE_IN_TIME);
            }
            // fade laser in
            sizeFade.MaxValue = new Vector2(1f, width);
            // Size blinks out on the same schedule, then grows toward the new width over
            // fadeInTime.
            sizeFade.BlinkOut(POINTER_FADE_OUT_TIME, POINTER_WAIT_TIME, fadeInTime);
            // Arming waits only for the opacity blink (0.1 + 0.05 + 0.05 = 0.2 s), so with a
            // fadeInTime above 0.05 the beam is armed before it reaches full width.
            yield return new WaitWhile(opacityFades.FirstElement().IsFading);
            Activated = true;
        }

        public void RotateTo(Vector2 target, float fadeInTime)
        {
            // set target for rotation
            angleFade.MaxValue = TargetToAngle(target);
            // MinValue is left as set earlier; the fade moves toward the new maximum.
            angleFade.FadeIn(fadeInTime);
        }

        public void FadeOut(float fadeOutTime)
        {
            StartCoroutine(Do_FadeOut(fadeOutTime));
        }

        private IEnumerator<object> Do_FadeOut(float fadeOutTime)
        {
            sizeFade.FadeOut(fadeOutTime);
            yield return new WaitWhile(sizeFade.IsFading);
            // Hiding only after the shrink completes also disarms through the Visible setter.
            Visible = false;
        }

        public bool IsFading()
        {
            // Opacity fades are not included in this check.
            return angleFade.IsFading() || sizeFade.IsFading();
        }
    }
}
