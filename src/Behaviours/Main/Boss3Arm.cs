using Priravia.Behaviours.Fading;
using Priravia.Engine.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// The last phase of Boss03
    /// </summary>
    public class Boss3Arm : MainBehaviourModule
    {
        /// <summary>
        /// Durations in seconds; the charge, pre-attack wait and attack run back to back, so one
        /// strike takes about 1.2 + 0.5 + 0.2 = 1.9s before the impact.
        /// </summary>
        private const float CHARGE_TIME = 1.2f, PRE_ATTACK_WAIT_TIME = .5f, ATTACK_TIME = .2f,
            SLIDE_ATTACK_TIME = .4f, INTRO_ATTACK_TIME = .3f, PISTON_ROD_FALL_TIME = .45f,
            DESTRUCTION_FADE_OUT_TIME = 3f,
            SHOCK_WAVE_CHARGE_TIME = 15f, SHOCK_WAVE_EMIT_TIME = 13.5f, SHOCK_WAVE_EXPEND_TIME = 2f;
        /// <summary>
        /// Public so other code can time things against the reset, which lasts this long.
        /// </summary>
        public const float RESET_TIME = .8f;
        /// <summary>
        /// Gear speeds are in degrees per second; at 227.36842 the charge gears reach 360 after
        /// about 1.58s, and at 337.5 the reset gears reach 180 after about 0.53s.
        /// </summary>
        private const float GEAR_CHARGE_MAX_SPEED = 360f, GEAR_CHARGE_ACCELERATION = 227.36842f
            , GEAR_RESET_MAX_SPEED = 180, GEAR_RESET_ACCELERATION = 337.5f;
        /// <summary>
        /// Local Y targets for the piston: CHARGE_POS lifts it up before the strike and ATTACK_POS
        /// drives it down past the rest position into the ground.
        /// </summary>
        private const float CHARGE_POS = 5f, ATTACK_POS = -6f, ARM_INTRO_POS = 40f;

        /// <summary>
        /// True if its executing an animation like attack, reset position or slide attack
        /// </summary>
        public bool Moving { get; private set; }

        // All the variations for the arm
        private Variation.VerticalVariation verticalVar;
        /// <summary>
        /// Index 0 is always the arm's own variation, added first in Do1_Awake; the rest belong to
        /// the gears.
        /// </summary>
        private List<Variation.AngleVariation> angleVars = new List<Variation.AngleVariation>();

        // All the fades for the arm
        private PositionFade armPositionFade, pistonPositionFade, pistonRodPositionFade;
        private AngleFade pistonRodAngleFade;
        /// <summary>
        /// Same layout as angleVars: the arm's own fade first, then one per gear.
        /// </summary>
        private List<AngleFade> angleFades = new List<AngleFade>();
        private MaterialOpacityFade materialOpacityFade;

        // All the particles of the arm
        private ParticleSystem impactParticles, sideImpactParticles, slideParticles,
            electricParticles, ringParticles;
        private List<ParticleSystem> steamParticles = new List<ParticleSystem>();

        // Get the child swith name on Awake
        private Simple.AreaMarker fistSideDetection;
        private GameObject handBackground, thumb;

        private List<Move.RotateInfinite> pistonGears = new List<Move.RotateInfinite>();
        /// <summary>
        /// Order follows the children under "Explosions": Do_Attack uses indices 0 to 3 at fixed
        /// moments and loops over the rest, so it needs at least four children.
        /// </summary>
        private List<Transform> explosions = new List<Transform>();
        private SpriteRenderer shockWaveSpriteRenderer;
        private SpriteOpacityFade shockWaveOpacityFade;
        private SizeFade shockWaveSizeFade;

        private Boss3Manager manager;
        private Timers.Timer attackTimer;
        /// <summary>
        /// Set only by a slide attack, so the next reset knows the arm itself moved and has to fade
        /// back too.
        /// </summary>
        private bool slideAttack;

        /// <summary>
        /// Have the Boss3Arm start as active
        /// </summary>
        protected override bool StartsActive() => true;

        /// <summary>
        /// Every child looked up here must exist under the names given, otherwise the lookups below
        /// fail during Awake.
        /// </summary>
        protected sealed override void Do1_Awake()
        {
            // Variations and moves
            angleVars.Add(GetComponent<Variation.AngleVariation>());
            angleFades.Add(GetComponent<AngleFade>());
            verticalVar = GetComponent<Variation.VerticalVariation>();
            armPositionFade = GetComponent<PositionFade>();
            materialOpacityFade = GetComponent<MaterialOpacityFade>();

            // Gears
            Transform gears = this.GetChildWithName("Gears");
            foreach (Transform t in gears)
            {
                angleVars.Add(t.GetComponent<Variation.AngleVariation>());
                angleFades.Add(t.GetComponent<AngleFade>());
            }

            Transform piston = this.GetChildWithName("Piston");
            pistonPositionFade = piston.GetComponent<PositionFade>();

            // Gears of the piston
            Transform pistonGears = piston.GetChildWithName("Gears");
            foreach (Transform t in pistonGears)
            {
                Move.RotateInfinite rotateInf = t.GetComponent<Move.RotateInfinite>();
                this.pistonGears.Add(rotateInf);

                // The gears slow down over the same time a slide attack lasts.
                rotateInf.SlowTime = SLIDE_ATTACK_TIME;
            }

            // Gate and gate portal
            Portal gatePortal = piston.GetChildWithName("Portal").GetComponent<Portal>();
            Move.MoveTo gate = piston.GetChildWithName("Gate").GetComponent<Move.MoveTo>();
            // When the gate finishes moving, the portal opens and the charged shockwave starts, so
            // this event is the only trigger for SuperAttack.
            gate.StopMoving += delegate
            {
                gatePortal.Show();
                StartCoroutine(SuperAttack());
            };

            // Shockwave object
            Transform shockWaveObject = piston.GetChildWithName("ShockWave");
            shockWaveSpriteRenderer = shockWaveObject.GetComponent<SpriteRenderer>();
            shockWaveOpacityFade = shockWaveObject.GetComponent<SpriteOpacityFade>();
            shockWaveSizeFade = shockWaveObject.GetComponent<SizeFade>();

            // Particles
            impactParticles = piston.GetChildWithName("ImpactParticles").GetComponent<ParticleSystem>();
            RegisterParticleSystem(impactParticles);

            sideImpactParticles = piston.GetChildWithName("SideImpactParticles").GetComponent<ParticleSystem>();
            RegisterParticleSystem(sideImpactParticles);

            slideParticles = piston.GetChildWithName("SlideParticles").GetComponent<ParticleSystem>();
            // The slide particles emit for exactly as long as the slide movement.
            slideParticles.SetDuration(SLIDE_ATTACK_TIME);
            RegisterParticleSystem(slideParticles);

            electricParticles = piston.GetChildWithName("ElectricParticles").GetComponent<ParticleSystem>();
            // Starts with no emission so the system can play from Start and only show sparks while
            // SuperAttack is charging.
            electricParticles.SetEmissionEnabled(false);
            RegisterParticleSystem(electricParticles);

            ringParticles = piston.GetChildWithName("RingParticles").GetComponent<ParticleSystem>();
            // Rings emit for 13.5s of the 15s charge, so they stop a little before the shockwave
            // releases.
            ringParticles.SetDuration(SHOCK_WAVE_EMIT_TIME);
            RegisterParticleSystem(ringParticles);

            // Steam particles
            Transform steamParent = piston.GetChildWithName("SteamParticles");
            foreach (Transform t in steamParent)
            {
                ParticleSystem particles = t.GetComponent<ParticleSystem>();
                steamParticles.Add(particles);
                RegisterParticleSystem(particles);
            }

            // The side detection for the gear attack
            fistSideDetection = piston.GetChildWithName("AreaMarker (SideDetection)").GetComponent<Simple.AreaMarker>();
            handBackground = piston.GetChildWithName("HandBackground").gameObject;
            thumb = piston.GetChildWithName("Blocks").GetChildWithName("Thumb").gameObject;

            // Explosions
            Transform pistonRod = piston.GetChildWithName("PistonRod");
            pistonRodPositionFade = pistonRod.GetComponent<PositionFade>();
            pistonRodAngleFade = pistonRod.GetComponent<AngleFade>();
            Transform explosionParent = piston.GetChildWithName("Explosions");
            foreach (Transform t in explosionParent)
            {
                explosions.Add(t);
            }

            // One timer is shared by all the waits in this class, so two coroutines using it at
            // once would overlap; the Moving flag keeps the public attacks from starting together.
            attackTimer = CreateTimer(1f);
        }

        public override void Do1_Start()
        {
            // The manager is read in Start instead of Awake so the singleton has already
            // registered itself.
            manager = SingletonMainBehaviourModule<Boss3Manager>.Instance;

            electricParticles.Play();
        }

        /// <summary>
        /// Make the arm go towards to the ground and attack
        /// </summary>
        public void Attack()
        {
            // Every public attack follows this check-and-set: a call while another animation runs
            // is ignored, and the coroutine clears Moving once it ends.
            if (!Moving)
            {
                Moving = true;
                StartCoroutine(Do_Attack());
            }
        }

        /// <summary>
        /// Make the arm go towards to the ground and attack, then destroy it in a very painful explosion
        /// </summary>
        public void Destroy()
        {
            if (!Moving)
            {
                Moving = true;
                StartCoroutine(Do_Attack(true));
            }
        }

        /// <summary>
        /// Destroy the arm instantly by deactivating the piston gameobject
        /// </summary>
        public void DestroyInstantly()
        {
            // Deactivate piston object
            pistonPositionFade.gameObject.SetActive(false);
        }

        /// <summary>
        /// Do the attack animations
        /// </summary>
        private IEnumerator<object> Do_Attack(bool destroy = false)
        {
            // Remove all the variations
            foreach (Variation.AngleVariation v in angleVars)
            {
                // The idle sway is turned off so it doesn't fight the scripted fades during the
                // strike.
                v.Active = false;
            }

            // Start rotate gears
            foreach (Move.RotateInfinite gear in pistonGears)
            {
                gear.MaxSpeed = GEAR_CHARGE_MAX_SPEED;
                gear.Acceleration = GEAR_CHARGE_ACCELERATION;
                gear.StartRotate();
            }
            this.PlaySound("Sfx/Boss3/ArmGears");

            if (destroy)
            {
                // Spawn explosion for preaparing
                manager.SpawnExplosion(explosions[0], "Sfx/Boss3/ArmExplosion");
            }

            // Fade the arm out, and the piston in
            verticalVar.Active = false;
            // The arm and the piston share the charge time, so both finish together before the
            // steam starts.
            ArmFadeOut(manager.DefaultMovement, CHARGE_TIME);
            PistonFadeIn(manager.DefaultMovement, CHARGE_TIME, CHARGE_POS);

            // Wait until fade finishes and play the steam particle effects
            yield return new WaitWhile(pistonPositionFade.IsFading);
            foreach (ParticleSystem particles in steamParticles)
            {
                // Checking first keeps a running system from restarting and cutting off the
                // particles already alive.
                if (!particles.isPlaying)
                {
                    particles.Play();
                }
            }
            this.PlaySound("Sfx/Boss3/ArmSteam");

            if (destroy)
            {
                // Spawn other explosions for each 0.25s
                manager.SpawnExplosion(explosions[1], "Sfx/Boss3/ArmExplosion");
                // The two explosions 0.25s apart take up the same 0.5s as the normal pre-attack
                // wait.
                yield return attackTimer.WaitFor(0.25f);

                manager.SpawnExplosion(explosions[2], "Sfx/Boss3/ArmExplosion");
                yield return attackTimer.WaitFor(0.25f);
            }
            else
            {
                // Wait .5s for player to prepare
                yield return attackTimer.WaitFor(PRE_ATTACK_WAIT_TIME);
            }

            // Stop rotate gears
            foreach (Move.RotateInfinite gear in pistonGears)
            {
                gear.StopRotate();
            }
            this.StopSound("Sfx/Boss3/ArmGears");

            // Attack and wait until fade finishes
            PistonFadeIn(manager.AttackMovement, ATTACK_TIME, ATTACK_POS);
            yield return new WaitWhile(pistonPositionFade.IsFading);
            if (!impactParticles.isPlaying)
            {
                impactParticles.Play();
            }
            this.PlaySound("Sfx/Boss3/ArmHitGround");
            Simple.MainCamera.Instance.Shake(1f, 2f);

            // Destroy it
            if (destroy)
            {
                // Deactivate them
                handBackground.SetActive(false);
                thumb.SetActive(false);

                manager.SpawnExplosion(explosions[3], "Sfx/Boss3/ArmExplosion");
                this.PlaySound("Sfx/Boss3/ArmPistonFall");

                // Fade the piston rod
                pistonRodAngleFade.FadeIn(PISTON_ROD_FALL_TIME);
                pistonRodPositionFade.FadeIn(PISTON_ROD_FALL_TIME);

                yield return new WaitWhile(pistonRodPositionFade.IsFading);
                // The rod is hidden once it has fallen so it doesn't stay behind the fading
                // material.
                pistonRodPositionFade.gameObject.SetActive(false);

                // Appear explosioms residually and fadeout the material
                materialOpacityFade.FadeOut(DESTRUCTION_FADE_OUT_TIME);
                for (int i = 4; i < explosions.Count; i++)
                {
                    manager.SpawnExplosion(explosions[i], "Sfx/Boss3/ArmExplosion");
                    // The gap shrinks from 0.3s toward 0.1s as i grows; with 10 explosions, i = 4
                    // waits Lerp(0.3, 0.1, 0.4) = 0.22s.
                    yield return attackTimer.WaitFor(Mathf.Lerp(INTRO_ATTACK_TIME, 0.1f, (float)i / explosions.Count));
                }
                yield return new WaitWhile(materialOpacityFade.IsFading);

                // Deactivate it and detach the arm
                explosions[0].parent.SetParent(null);
                pistonPositionFade.gameObject.SetActive(false);

                // Activate variations, just in case of a manager deactviate
                foreach (Variation.AngleVariation v in angleVars)
                {
                    // The variations are restored even after destruction so the arm keeps swaying
                    // if the manager brings it back.
                    v.ResetVariationAndActivate();
                }
                verticalVar.ResetVariationAndActivate();

                Moving = false;
            }
            else
            {
                // If the player is there the arm will slide
                if (InRangeForSideAttack())
                {
                    // The piston stays planted for 1.5s before sliding; Moving stays true during
                    // that time, so no other attack can start.
                    yield return attackTimer.WaitFor(1.5f);
                    // Moving is still true here, so the slide coroutine is started directly
                    // instead of going through SlideAttack, which would ignore the call.
                    StartCoroutine(Do_SlideAttack());
                }
                else
                {
                    Moving = false;
                }
            }
        }

        /// <summary>
        /// Make the left hand go right to the floor
        /// </summary>
        public void SlideAttack()
        {
            if (!Moving)
            {
                Moving = true;
                StartCoroutine(Do_SlideAttack());
            }
        }

        private IEnumerator<object> Do_SlideAttack()
        {
            // Play slide attack and the variations
            if (!slideParticles.isPlaying)
            {
                slideParticles.Play();
            }
            this.PlaySound("Sfx/Boss3/ArmSlide");
            slideAttack = true;

            ArmFadeIn(manager.AttackMovement, SLIDE_ATTACK_TIME);
            yield return new WaitWhile(armPositionFade.IsFading);

            // Play particle effects
            if (!sideImpactParticles.isPlaying)
            {
                sideImpactParticles.Play();
            }
            this.PlaySound("Sfx/Boss3/ArmHitGround");
            Moving = false;
        }

        /// <summary>
        /// Fadeout the values to set the arm in its original position
        /// </summary>
        public void ResetPosition()
        {
            if (!Moving)
            {
                Moving = true;
                StartCoroutine(Do_ResetPosition());
            }
        }

        private IEnumerator<object> Do_ResetPosition()
        {
            // Start rotate gears
            foreach (Move.RotateInfinite gear in pistonGears)
            {
                gear.MaxSpeed = GEAR_RESET_MAX_SPEED;
                gear.Acceleration = GEAR_RESET_ACCELERATION;
                gear.StartRotate();
            }
            this.PlaySound("Sfx/Boss3/ArmGears");

            // If its a slide attack fade out the arm
            if (slideAttack)
            {
                slideAttack = false;
                ArmFadeOut(manager.DefaultMovement, RESET_TIME);
            }

            // Fade out the piston
            PistonFadeOut(manager.DefaultMovement, RESET_TIME);
            // The arm fade, if any, takes the same RESET_TIME, so waiting on the piston covers
            // both.
            yield return new WaitWhile(pistonPositionFade.IsFading);

            // Stop gears
            foreach (Move.RotateInfinite gear in pistonGears)
            {
                gear.StopRotate();
            }
            this.StopSound("Sfx/Boss3/ArmGears");

            // Activate variations
            foreach (Variation.AngleVariation v in angleVars)
            {
                v.ResetVariationAndActivate();
            }
            verticalVar.ResetVariationAndActivate();

            Moving = false;
        }

        /// <summary>
        /// Call this when the arm is going to do a introduction
        /// </summary>
        public void PrepareForIntro()
        {
            // Remove all the variations
            foreach (Variation.AngleVariation v in angleVars)
            {
                v.StopVariationAndResetValue();
            }
            verticalVar.StopVariationAndResetValue();

            // Set the piston position
            pistonPositionFade.CurrentValue = new Vector2(0f, 5);

            // Move the arm far away from the ground
            armPositionFade.CurrentValue += new Vector2(0, ARM_INTRO_POS);
        }

        /// <summary>
        /// Perform the introduction attack
        /// </summary>
        public void IntroAttack()
        {
            if (!Moving)
            {
                Moving = true;
                StartCoroutine(Do_IntroAttack());
            }
        }

        private IEnumerator<object> Do_IntroAttack()
        {
            // Whoosh sound
            this.PlaySound("Sfx/Boss3/ArmWoosh");
            ArmFadeOut(manager.AttackMovement, INTRO_ATTACK_TIME);
            // With no charge step, the arm drops from its raised intro height and the piston
            // strikes in 0.3s.
            PistonFadeIn(manager.AttackMovement, INTRO_ATTACK_TIME, ATTACK_POS);

            // Wait until fade finishes and play the particle effects
            yield return new WaitWhile(pistonPositionFade.IsFading);
            if (!impactParticles.isPlaying)
            {
                impactParticles.Play();
            }
            this.PlaySound("Sfx/Boss3/ArmHitGround");
            Simple.MainCamera.Instance.Shake(1.5f, 3f);

            Moving = false;
        }

        /// <summary>
        /// Perform the attack of the last stage of the boss
        /// </summary>
        private IEnumerator<object> SuperAttack()
        {
            // Particles 
            this.PlaySound("Sfx/Boss3/ArmElectricArcs");
            this.PlaySound("Sfx/Boss3/ArmAuraCharge");

            // The ring and electric emissions make up the visual charge; the sound pair matches
            // them.
            electricParticles.SetEmissionEnabled(true);
            ringParticles.Play();

            // Fade 
            shockWaveOpacityFade.FadeIn(SHOCK_WAVE_CHARGE_TIME);
            shockWaveSizeFade.CustomCurve = manager.ChargeMovement;
            // The size fades out to its minimum over the charge, shrinking the wave while its
            // opacity grows.
            shockWaveSizeFade.FadeOut(SHOCK_WAVE_CHARGE_TIME);
            yield return new WaitWhile(shockWaveSizeFade.IsFading);

            // Stop particles
            this.StopSound("Sfx/Boss3/ArmElectricArcs");
            this.PlaySound("Sfx/Boss3/ArmAuraExplosion");
            electricParticles.SetEmissionEnabled(false);

            // Shockwave
            shockWaveSizeFade.gameObject.layer = (int)Layer.Enemies;

            shockWaveSizeFade.CustomCurve = manager.ExplosionMovement;
            shockWaveSizeFade.FadeIn(SHOCK_WAVE_EXPEND_TIME);

            shockWaveSpriteRenderer.sprite = manager.StrongPulse;
            shockWaveOpacityFade.FadeOut(SHOCK_WAVE_EXPEND_TIME);
        }

        #region Auxiliar Functions

        private void PistonFadeIn(AnimationCurve curve, float fadeInTime, float position)
        {
            pistonPositionFade.CustomCurve = curve;
            // Only the target Y is set; X stays 0, so the piston moves straight along its axis.
            pistonPositionFade.MaxValue = new Vector2(0f, position);
            pistonPositionFade.FadeIn(fadeInTime);
        }

        private void PistonFadeOut(AnimationCurve curve, float fadeOutTime)
        {
            pistonPositionFade.CustomCurve = curve;
            pistonPositionFade.FadeOut(fadeOutTime);
        }

        private void ArmFadeIn(AnimationCurve curve, float fadeInTime)
        {
            armPositionFade.CustomCurve = curve;
            armPositionFade.FadeIn(fadeInTime);

            foreach (AngleFade fade in angleFades)
            {
                fade.CustomCurve = curve;
                fade.FadeIn(fadeInTime);
            }
        }

        private void ArmFadeOut(AnimationCurve curve, float fadeOutTime)
        {
            armPositionFade.CustomCurve = curve;
            armPositionFade.FadeOut(fadeOutTime);

            foreach (AngleFade fade in angleFades)
            {
                fade.CustomCurve = curve;
                fade.FadeOut(fadeOutTime);
            }
        }

        /// <summary>
        /// Returns true if the player is in range to execute the side attack
        /// </summary>
        public bool InRangeForSideAttack() => fistSideDetection.Contains(Player.FirstPlayer());

        /// <summary>
        /// True if its executing an animation like attack, reset position or slide attack
        /// </summary>
        public bool IsMoving() => Moving;

        #endregion
    }
}
