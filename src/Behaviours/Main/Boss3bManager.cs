using System.Collections.Generic;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using Priravia.Engine.Tools;
using Priravia.Timers;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Boss3bManager : SingletonMainBehaviourModule<Boss3bManager>
	{
        const float INITIAL_PROGRESS = 0.33f;
        const float PROGRESS_PER_SECOND = 0.006f;
        const float MAX_CLASH_OFFSET = 12.15f;

        const float BOU_SHIELD_FADE_IN_TIME = 1f;
        const float LASER_CHARGE_TIME = 1.5f;
        const float CHARGE_PARTICLES_DELAY = .2f;
        const float BOSS_LASER_FADE_IN_TIME = .4f;
        const float BOU_LASER_FADE_IN_TIME = .2f;
        const float BOU_LASER_FADE_IN_DELAY = .2f;
        const float FIGHT_START_DELAY = .75f;
        const float CYCLE_WAIT = 3f;
        const float LIGHT_ORB_SPAWN_DELAY = .25f;
        const float LIGHT_ORB_FADE_IN_TIME = 1.25f;
        const float LIGHT_ORB_FADE_OUT_TIME = 1f;
        const float SHADOW_ORB_FADE_IN_TIME = 2f;
        const float SHADOW_ORB_FADE_OUT_TIME = 0.3f;
        const float SHADOW_ORB_CHARGE_TIME = 10.5f;
        const float SHADOW_ORB_MOVE_TIME = 5f;
        const float SUPER_ATTACK_FADE_OUT = 1f;
        const float ERUPTION_CHARGE_TIME = 1f;
        const float LASER_DISAPEAR_TIME = 1f;
        const float LASER_FINAL_FADE_TIME = 1f;

        const float SHOCK_WAVE_EXPEND_TIME = 1f;

        const float BOSS_SHRINK_DELAY = .5f;
        const float BOSS_SHRINK_TIME = 6f;
        const float BOSS_PART_SHRINK_TIME = 1f;
        const float BOSS_PART_SHRINK_DELAY_RANDOM = 1f;
        const float BOSS_PART_SHRINK_MAX_DELAY = 4f;
        const float BOSS_PART_MAX_DISTANCE = 15f;
        const float BOU_SHIELD_MOVE_TIME = 1f;
        const float BOU_SHIELD_FADE_OUT_TIME = 1.5f;
        const float BOU_FADE_TIME_1 = 3f;
        const float BOU_FADE_TIME_2 = 1f;

        const int SEQUENCE_PER_LOOP = 2;
        const string LIGHT_ORB_SOUND = "Sfx/Orb/Light";

        /// <summary>
        /// One row per difficulty, indexed by the count of active plantorches (0 to 3). Negative
        /// values push the bar toward defeat and positive values toward victory.
        /// </summary>
        private static readonly float[][] progressMultipliers = new float[][]
        {
            // Normal Mode
            new float[] { -1f, -0.5f, 0f, 10f },

            // Hardcore Mode
            new float[] { -1f, -0.5f, 0f, 5f }
        };

        public enum RestartType
        {
            Normal,
            Skip,
            None
        }

        [SerializeField]
        private AnimationCurve bouShieldFadeOutCurve;

        [Header("Flame Attacks")]
        [SerializeField]
        private float delayBetweenEruptions = .5f;

        [SerializeField]
        private float beamParticlesDuration = 1.7f;

        [SerializeField]
        private float flameParticlesDuration = 0.7f;

        private List<DarkEruption> darkEruptions = new List<DarkEruption>();
        private List<Plantorch>    plantorches = new List<Plantorch>();
        private List<ParticleSystem> plantorchesParticles =
            new List<ParticleSystem>();
        private List<Pair<List<Boss3bArm>, List<DarkEruption>>>
            attackSequences =
            new List<Pair<List<Boss3bArm>, List<DarkEruption>>>();

        [Header("Test (Editor Only)")]
        [SerializeField]
        private TestType                testMode;

        private Transform               bossBody;
        private Transform               shrinkingParts;
        private Transform               rotatingShrinkingParts;
        private Transform               bouFinalFader;

        private Boss3bLaser             bouLaser;
        private Boss3bLaser             bossLaser;
        private ParticleSystem          bouLaserChargeParticles;
        private ParticleSystem          bossLaserChargeParticles;
        private ParticleSystem          laserClashParticles;
        private ParticleSystem          superAttackParticles;
        private ParticleSystem          superAttackChildParticles;
        private ParticleSystem          lightOrbParticles;
        private ParticleSystem          shadowOrbParticles;
        private ParticleSystem          finalRingParticles;
        private ParticleSystem          finalExplosionParticles;

        private SpriteOpacityFade       bouShieldOpacityFade;
        private SpriteColorFade         superAttackColorFade;
        private SizeFade                bouShieldSizeFade;
        private SizeFade                bouFinalSizeFade;
        private SizeVariation           bouShieldSizeVar;

        private Boss3bArm               leftArm;
        private Boss3bArm               rightArm;

        private MaterialOpacityFade     lightOrbOpacityFade;
        private MaterialOpacityFade     shadowOrbOpacityFade;
        private LightIntensityFade      lightOrbLightFade;
        private LightIntensityFade      shadowOrbLightFade;
        private PositionFade            shadowOrbPositionFade;
        private PositionFade            bouShieldPositionFade;
        private PositionFade            bouFinalPositionFade;
        private PulseEmitter            shadowOrb;
        private ShockWave               superAttackShockWave;
        private ShockWave               bouDeathShockWave;

        private float                   laserFightProgress = INITIAL_PROGRESS;
        private float                   superAttackDuration;
        private float                   superAttackDelay;
        private bool                    firstLoop = true;

        private bool                    fighting;

        private int                     lastPatternIndex = -1;
        private int                     activePlantorches;
        private int                     difficulty;

        private bool                    endSceneSkipped;
        private DialogText              skipMessage;

        public float DelayBetweenEruptions
		{
			get { return delayBetweenEruptions; }
			// Each setter keeps its value at 0.1 or more; OnValidate sends Inspector edits through
			// them.
			private set { delayBetweenEruptions = Mathf.Max(value, 0.1f); }
		}

		public float BeamParticlesDuration
		{
			get { return beamParticlesDuration; }
			private set { beamParticlesDuration = Mathf.Max(value, 0.1f); }
		}
		
		public float FlameParticlesDuration
		{
			get { return flameParticlesDuration; }
			private set { flameParticlesDuration = Mathf.Max(value, 0.1f); }
		}

        public float LaserFightProgress
        {
            get { return laserFightProgress; }
            set
            {
                // Both beams share the screen: the companion's beam gets the progress and the
                // boss's beam gets the rest, so together they always cover the full length. The
                // clash particles sit where the beams meet, going from -12.15 at progress 0 to
                // +12.15 at progress 1; 0.33 puts them at about -4.13.
                laserFightProgress = Mathf.Clamp01(value);
                bouLaser.SetLength(laserFightProgress);
                bossLaser.SetLength(1f - laserFightProgress);
                laserClashParticles.transform.localPosition = new Vector3(
                    Mathf.Lerp(-MAX_CLASH_OFFSET, MAX_CLASH_OFFSET,
                        laserFightProgress), 0f, 0f);
            }
        }

        public RestartType RestartMode { get; private set; }

        void OnValidate()
        {
            DelayBetweenEruptions = delayBetweenEruptions;
            BeamParticlesDuration = beamParticlesDuration;
            FlameParticlesDuration = flameParticlesDuration;
        }

        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do2_Awake()
        {
            difficulty = Singleton<GameEngine>.Instance.HardcoreMode ? 1 : 0;

            // Initialise components
            Transform laserFight = this.GetChildWithName("LaserFight");
            bouLaser = laserFight.GetChildWithName(
                "BouLaser").GetComponent<Boss3bLaser>();
            bossLaser = laserFight.GetChildWithName(
                "BossLaser").GetComponent<Boss3bLaser>();
            bouLaserChargeParticles = laserFight
                .GetChildWithName("BouLaserChargeParticles")
                .GetChildWithTag("ParticlesChild")
                .GetComponent<ParticleSystem>();
            bossLaserChargeParticles = laserFight
                .GetChildWithName("BossLaserChargeParticles")
                .GetChildWithTag("ParticlesChild")
                .GetComponent<ParticleSystem>();
            laserClashParticles = laserFight
                .GetChildWithName("LaserClash")
                .GetComponent<ParticleSystem>();
            RegisterParticleSystem(bouLaserChargeParticles);
            RegisterParticleSystem(bossLaserChargeParticles);
            RegisterParticleSystem(laserClashParticles);

            Transform bouShield = this.GetChildWithName("BouShield");
            bouShieldPositionFade = bouShield.GetComponent<PositionFade>();
            bouShieldOpacityFade = bouShield.GetComponent<SpriteOpacityFade>();
            bouShieldSizeFade = bouShield.GetComponent<SizeFade>();
            bouShieldSizeVar = bouShield.GetComponent<SizeVariation>();
            // The shield's pulsing starts once it has grown to full size and stops before it
            // shrinks, so the size fade and the variation never fight over the scale.
            this.bouShieldSizeFade.FadeInComplete += () =>
                this.bouShieldSizeVar.ResetVariationAndActivate();
            this.bouShieldSizeFade.FadeOutStart += () =>
                this.bouShieldSizeVar.Active = false;


            bouFinalFader = this.GetChildWithName("BouFinalFader");
            bouFinalSizeFade = bouFinalFader.GetComponent<SizeFade>();
            bouFinalPositionFade = bouFinalFader.GetComponent<PositionFade>();

            bouDeathShockWave = this.GetChildWithName(
                 "BouDeathShockWave").GetComponent<ShockWave>();


            bossBody = this.GetChildWithName("BossBody");

            leftArm = bossBody.GetChildWithName(
                "LeftShoulder").GetComponent<Boss3bArm>();
            rightArm = bossBody.GetChildWithName(
                "RightShoulder").GetComponent<Boss3bArm>();

            shrinkingParts = this.GetChildWithName("ShrinkingParts");
            rotatingShrinkingParts = shrinkingParts
                .GetChildWithName("RotatingShrinkingParts");

            finalRingParticles = shrinkingParts
                .GetChildWithName("RingParticles")
                .GetComponent<ParticleSystem>();
            finalExplosionParticles = shrinkingParts
                .GetChildWithName("FinalExplosionParticles")
                .GetComponent<ParticleSystem>();

            Transform superAttack = this.GetChildWithName("SuperAttack");
            superAttackShockWave = superAttack
                .GetChildWithName("ShockWave").GetComponent<ShockWave>();
            superAttackColorFade = superAttack
                .GetChildWithName("Collider").GetComponent<SpriteColorFade>();
            superAttackParticles = superAttack
                .GetChildWithName("Particles").GetComponent<ParticleSystem>();
            superAttackChildParticles = superAttackParticles
                .GetChildWithTag("ParticlesChild").GetComponent<ParticleSystem>();
            RegisterParticleSystem(superAttackParticles);

            // These are read once from the particle settings and used later as the wait times for
            // the blast.
            superAttackDuration = superAttackParticles.main.duration;
            superAttackDelay = superAttackChildParticles
                .main.startDelay.constant;

            Transform lightOrb = this.GetChildWithName("LightOrb");
            lightOrbOpacityFade = lightOrb.GetComponent<MaterialOpacityFade>();
            lightOrbLightFade = lightOrb
                .GetChildWithTag("RealLightChild").GetComponent<LightIntensityFade>();
            lightOrbParticles = lightOrb
                .GetChildWithTag("ParticlesChild").GetComponent<ParticleSystem>();
            RegisterParticleSystem(lightOrbParticles);

            this.lightOrbOpacityFade.FadeInComplete += () =>
            {
                // The light orb can be touched by the player only once it has fully faded in. It
                // stops being touchable as soon as it starts fading out.
                this.lightOrbOpacityFade.gameObject.layer =
                    (int)Layer.PlayerTriggers;
                this.PlaySound(LIGHT_ORB_SOUND, this.lightOrbOpacityFade.gameObject);
            };
            this.lightOrbOpacityFade.FadeOutStart += () =>
            {
                this.lightOrbOpacityFade.gameObject.layer = (int)Layer.Default;
                this.StopSound(LIGHT_ORB_SOUND, this.lightOrbOpacityFade.gameObject);
            };

            shadowOrb = this.GetChildWithName("ShadowOrb").GetComponent<PulseEmitter>();
            shadowOrbPositionFade = shadowOrb.GetComponent<PositionFade>();
            shadowOrbOpacityFade = shadowOrb.GetComponent<MaterialOpacityFade>();
            shadowOrbLightFade = shadowOrb
                .GetChildWithTag("RealLightChild").GetComponent<LightIntensityFade>();
            shadowOrbParticles = shadowOrb.GetChildWithTag("ParticlesChild")
                .GetChildWithTag("ParticlesChild").GetComponent<ParticleSystem>();
            RegisterParticleSystem(shadowOrbParticles);

            foreach (Transform child in this.GetChildWithName("DarkEruptions"))
            {
                darkEruptions.Add(child.GetComponent<DarkEruption>());
            }

            foreach (Transform plantorchTransform in
                     this.GetChildWithName("Plantorches"))
            {
                plantorches.Add(plantorchTransform.GetComponent<Plantorch>());
            }

            foreach (Transform particlesTransform in
                     this.GetChildWithName("PlantorchesParticles"))
            {
                plantorchesParticles.Add(
                    particlesTransform.GetComponent<ParticleSystem>());
            }

            // Torch i drives particle system i, so the two child lists must match one to one. If
            // they don't, no torch events are wired at all.
            if (plantorches.Count == plantorchesParticles.Count)
            {
                for (int i = 0; i < plantorches.Count; i++)
                {
                    // This copies the loop variable so each handler keeps its own index instead of
                    // sharing the final value of i.
                    int delegateIndex = i;
                    plantorches[delegateIndex].StateChanged += (bool active) =>
						OnPlantorchStateChanged(delegateIndex, active);
                }
            }
            else
            {
                Debug.LogError(
                    "The number of platorches is different from the number of plantorches particle systems.");
            }

            RegisterParticleSystems(plantorchesParticles);

            RegisterGlobalSound("Sfx/Boss3b");


            List<Boss3bArm> arms;
            List<DarkEruption> eruptions;

            // The right arm pattern uses eruptions in their child order and the left arm pattern
            // uses them reversed. This list is shared with darkEruptions, not copied.
            arms = new List<Boss3bArm> { rightArm };
            eruptions = darkEruptions;
            attackSequences.Add(
                new Pair<List<Boss3bArm>, List<DarkEruption>>(arms, eruptions));

            arms = new List<Boss3bArm> { leftArm };
            eruptions = new List<DarkEruption>();
            for (int i = darkEruptions.Count - 1; i >= 0; i--)
            {
                eruptions.Add(darkEruptions[i]);
            }
            attackSequences.Add(
                new Pair<List<Boss3bArm>, List<DarkEruption>>(arms, eruptions));

            arms = new List<Boss3bArm> { leftArm, rightArm };
            eruptions = new List<DarkEruption>();
            // This builds an outside-in order, taking pairs from both ends. For example, 5
            // eruptions give 0,4,1,3,2. Dividing by 2f lets an odd count reach the middle index,
            // and the integer check adds that middle one only once.
            for (int i = 0; i < darkEruptions.Count / 2f; i++)
            {
                eruptions.Add(darkEruptions[i]);

                // If odd, add the middle one just the once, otherwise add both
                if (i < darkEruptions.Count / 2)
                {
                    eruptions.Add(darkEruptions[darkEruptions.Count - (i + 1)]);
                }
            }
            attackSequences.Add(
                new Pair<List<Boss3bArm>, List<DarkEruption>>(arms, eruptions));
        }

        public sealed override void Do1_Start()
        {
            superAttackColorFade.SetCurrentValueToMin();

            lightOrbOpacityFade.gameObject.layer = (int)Layer.Default;
            lightOrbOpacityFade.SetCurrentValueToMin();
            lightOrbLightFade.SetCurrentValueToMin();
            lightOrbParticles.SetDuration(LIGHT_ORB_FADE_IN_TIME);

            shadowOrbOpacityFade.SetCurrentValueToMin();
            shadowOrbLightFade.SetCurrentValueToMin();
            shadowOrbParticles.SetEmissionEnabled(false);
            shadowOrbParticles.Play();

            bossLaserChargeParticles.SetEmissionEnabled(false);
            bossLaserChargeParticles.Play();


            bouLaserChargeParticles.SetEmissionEnabled(false);
            bouLaserChargeParticles.Play();

            foreach (var particles in plantorchesParticles)
            {
                particles.SetEmissionEnabled(false);
                particles.Play();
            }
        }

        public sealed override void Do1_FixedUpdate()
        {
            if (fighting)
            {
                // The row is picked by difficulty (0 normal, 1 hardcore) and the column by the
                // number of lit plantorches, so the table assumes at most three plantorches; a
                // fourth lit one would index past the end. With none lit the laser is pushed back
                // at full rate, with three it advances ten times as fast in normal mode and five
                // times in hardcore.
                float progressMult = progressMultipliers[difficulty][
                    activePlantorches
                ];
                // Example in normal mode with three torches lit: 10 * 0.006 = 0.06 of the bar per
                // second. With no torches lit, progress falls by 0.006 per second, so from the
                // initial 0.33 a defeat takes about 55 seconds.
                LaserFightProgress +=
					progressMult * PROGRESS_PER_SECOND * Time.deltaTime;
                // Exact comparisons work because the setter clamps with Mathf.Clamp01, which
                // returns exactly 0 or 1 at the ends. Clearing fighting first makes sure OnDefeat
                // or OnVictory starts only once.
                if (LaserFightProgress == 0)
                {
                    fighting = false;
                    StartCoroutine(OnDefeat());
                }
                else if (LaserFightProgress == 1f)
                {
                    fighting = false;
                    StartCoroutine(OnVictory());
                }
            }
        }

        public void InitLayout()
        {
            CutsceneSoundsManager.Instance.transform.SetGlobalPosition2D(9f, 1f);

            var bou = Bou.Instance;
            bou.GetComponent<HorizontalVariation>().Magnitude *= 0.2f;
            bou.GetComponent<VerticalVariation>().Magnitude *= 0.2f;
        }

        public IEnumerable<object> CutsceneScript()
        {
            var dialog = DialogText.Instance;
            var bou = Bou.Instance;
            Timer timer = new PauseTimer(1f);

            dialog.VerticalVarActive = true;

            yield return new WaitForEndOfFrame();
            foreach (Portal portal in Portal.Portals)
            {
                if (portal != null)
                {
                    portal.HideInstantly();
                }
            }

            this.bouShieldSizeVar.Active = false;
            this.bouShieldSizeFade.SetCurrentValueToMin();
            this.bouShieldOpacityFade.SetCurrentValueToMin();

            yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

            skipMessage = Layout.GetSkipMessage();
            // This resets the bar to its starting split before the beams appear.
            LaserFightProgress = INITIAL_PROGRESS;
            bou.MoveToward(this.bouShieldOpacityFade.transform.position.To2D());
            yield return new WaitWhile(() => bou.IsMoving());

            dialog.BouSays("Level S 3-Ge D1",
                DialogPosition.SafeGet(0),
                new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 1.5f, 0.5f, 0.5f));
            yield return dialog.WaitUntilNextDialog();

            this.PlaySound("Sfx/Boss3b/BouShieldActivation");
            this.bouShieldOpacityFade.FadeIn(BOU_SHIELD_FADE_IN_TIME);
            this.bouShieldSizeFade.FadeIn(BOU_SHIELD_FADE_IN_TIME);
            yield return new WaitWhile(this.bouShieldSizeFade.IsFading);

            dialog.BouSays("Level S 3-Ge D2",
                DialogPosition.SafeGet(0),
                new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 1.5f, 0.5f, 0.5f));
            yield return dialog.WaitUntilNextDialog();

            // First laser charge
            this.PlaySound("Sfx/Boss3b/LaserCharge");
            this.bossLaserChargeParticles.SetEmissionEnabled(true);
            yield return timer.WaitFor(CHARGE_PARTICLES_DELAY);

            // Second laser charge
            this.PlaySound("Sfx/Boss3b/LaserCharge");
            this.bouLaserChargeParticles.SetEmissionEnabled(true);
            yield return timer.WaitFor(LASER_CHARGE_TIME);

            // Shutting down charge particles
            this.bossLaserChargeParticles.SetEmissionEnabled(false);
            yield return timer.WaitFor(CHARGE_PARTICLES_DELAY);
            this.bouLaserChargeParticles.SetEmissionEnabled(false);
            yield return timer.WaitFor(CHARGE_PARTICLES_DELAY);

            // Lasers appear
            this.PlaySound("Sfx/Boss3b/LaserFire");
            this.bossLaser.Fire(BOSS_LASER_FADE_IN_TIME);
            yield return timer.WaitFor(BOU_LASER_FADE_IN_DELAY);
            this.PlaySound("Sfx/Boss3b/LaserFire");
            this.bouLaser.Fire(BOU_LASER_FADE_IN_TIME);

            yield return new WaitWhile(this.bouLaser.IsFading);
            SingletonBehaviour<LayoutSoundsManager>.Instance.PlayLayoutSound(
                "Sfx/Boss3b/LaserClash", null);
            this.laserClashParticles.Play();
            this.skipMessage.FadeOut(0.5f);
        }

        public IEnumerable<object> OnLayoutRestarted()
        {
            var bou = Bou.Instance;

            yield return new WaitForEndOfFrame();
            foreach (Portal portal in Portal.Portals)
            {
                if (portal != null)
                {
                    portal.HideInstantly();
                }
            }

            bou.StopMove();
            bou.SetPosition(this.bouShieldOpacityFade.transform.position);
            bou.TurnRight();

            // On a restart, the beams are put back at once at the starting split with no charge
            // sequence.
            LaserFightProgress = INITIAL_PROGRESS;
            this.bossLaser.FireInstantly();
            this.bouLaser.FireInstantly();
            this.laserClashParticles.Play();
            SingletonBehaviour<LayoutSoundsManager>.Instance.PlayLayoutSound(
                "Sfx/Boss3b/LaserClash", null);
        }

        public void OnLevelStarted()
        {
            StartCoroutine(FightScript());
        }

        private IEnumerator<object> FightScript()
        {
            fighting = true;
            // This wraps the endless fight coroutine so that it stops as soon as fighting is
            // cleared by a win or a loss. The using block disposes the inner iterator, so it does
            // not resume after the fight ends.
            using (IEnumerator<object> fightScript = Do1_FightScript())
            {
                while (fighting)
                {
                    if (fightScript.MoveNext())
                    {
                        yield return fightScript.Current;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        private IEnumerator<object> Do1_FightScript()
        {
            Timer timer = CreateTimer();
            yield return timer.WaitFor(FIGHT_START_DELAY);

            while (true)
            {
                int sequenceNo = 0;
                // Each loop runs two arm attack sequences before the orb phase. After the second
                // one the shorter light orb delay is used instead of the full cycle wait.
                while (sequenceNo < 2)
                {
                    // The first pattern is always index 0, the right arm sweep. After that, a
                    // pattern different from the previous one is picked each time, so the same
                    // pattern never runs twice in a row.
                    lastPatternIndex = lastPatternIndex == -1
                        ? 0
                        : attackSequences.RandomIndexExcept(lastPatternIndex);
                    Pair<List<Boss3bArm>, List<DarkEruption>> pattern =
                        attackSequences[lastPatternIndex];

                    var armCount = pattern.fst.Count;
                    var attacksNow = 0;
                    foreach (Boss3bArm boss3BArm in pattern.fst)
                    {
                        boss3BArm.Attacking = true;
                    }

                    yield return timer.WaitFor(ERUPTION_CHARGE_TIME);

                    // Eruptions fire in groups of one per attacking arm: the single-arm patterns
                    // pause after every eruption, and the two-arm pattern fires its pairs together
                    // before pausing.
                    for (int attackNo = 0; attackNo < pattern.snd.Count;
                         attackNo++)
                    {
                        pattern.snd[attackNo].Activate();

                        attacksNow++;
                        // ReSharper disable once InvertIf
                        if (attacksNow >= armCount)
                        {
                            attacksNow = 0;
                            yield return timer.WaitFor(DelayBetweenEruptions);
                        }
                    }

                    foreach (Boss3bArm boss3BArm in pattern.fst)
                    {
                        boss3BArm.Attacking = false;
                    }

                    yield return timer.WaitFor(
                        sequenceNo == 1 ? LIGHT_ORB_SPAWN_DELAY : CYCLE_WAIT);

                    sequenceNo++;
                }

                // First loop only, show the bou dialog
                if (firstLoop)
                {
                    DialogText.Instance.BouSays("Level S 3-Ge D3",
                        DialogPosition.SafeGet(0),
                        new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 1.5f, 0.5f, 0.5f));
                }

                lightOrbParticles.Play();
                lightOrbOpacityFade.FadeIn(LIGHT_ORB_FADE_IN_TIME);
                lightOrbLightFade.FadeIn(LIGHT_ORB_FADE_IN_TIME);
                yield return new WaitWhile(lightOrbOpacityFade.IsFading);

                this.PlaySound("Sfx/Boss3b/OrbCharge",
                    this.shadowOrbOpacityFade.gameObject);
                this.shadowOrbParticles.SetEmissionEnabled(true);
                shadowOrbOpacityFade.FadeIn(SHADOW_ORB_FADE_IN_TIME);
                shadowOrbLightFade.FadeIn(SHADOW_ORB_FADE_IN_TIME);
                yield return new WaitWhile(shadowOrbOpacityFade.IsFading);

                yield return timer.WaitFor(SHADOW_ORB_CHARGE_TIME);

                superAttackColorFade.FadeIn(SHADOW_ORB_MOVE_TIME);
                shadowOrbPositionFade.FadeIn(SHADOW_ORB_MOVE_TIME);
                yield return new WaitWhile(shadowOrbPositionFade.IsFading);
                this.shadowOrbParticles.SetEmissionEnabled(false);

                // This waits for the particles already emitted to die out before the explosion, so
                // the charge trail ends on its own.
                yield return
                    timer.WaitFor(shadowOrbParticles.main.startLifetime.constant);
                this.StopSound("Sfx/Boss3b/OrbCharge",
                    this.shadowOrbOpacityFade.gameObject);
                this.PlaySound("Sfx/Boss3b/OrbExplosion");

                shadowOrb.EmitPulse(); // Pulse with a charge before exploding
                shadowOrbOpacityFade.FadeOut(SHADOW_ORB_FADE_OUT_TIME);
                shadowOrbLightFade.FadeOut(SHADOW_ORB_FADE_OUT_TIME);

                // Activate collider, play ring and particle effects
                superAttackColorFade.gameObject.layer =
                    (int)Layer.PlayerTriggers;
                superAttackParticles.Play(true);
                // The shock wave lasts as long as one particle of the explosion lives, so the ring
                // and the particles fade together.
                superAttackShockWave.Activate(
                    superAttackParticles.main.startLifetime.constant);

                // Lights are removed only once the child particles' start delay has passed, which
                // is when the visible burst begins.
                yield return timer.WaitFor(superAttackDelay);
                RemoveAllLights();
                yield return timer.WaitFor(superAttackDuration);
                this.StopSound("Sfx/Boss3b/OrbExplosion");

                superAttackColorFade.gameObject.layer = (int)Layer.Default;
                superAttackColorFade.FadeOut(SUPER_ATTACK_FADE_OUT);
                yield return new WaitWhile(superAttackColorFade.IsFading);
                shadowOrbPositionFade.SetCurrentValueToMin();

                firstLoop = false;

                yield return timer.WaitFor(CYCLE_WAIT);
            }
            // ReSharper disable once IteratorNeverReturns
        }

        private void OnPlantorchStateChanged(int index, bool active)
        {
            // The strike sound plays only while every torch is lit. It is stopped before the count
            // drops, using the count from before the change.
            if (!active && activePlantorches == plantorches.Count)
            {
                this.StopSound("Sfx/Boss3b/BouStrike");
            }
            plantorchesParticles[index].SetEmissionEnabled(active);
            this.SetSoundPlaying("Sfx/Boss3b/PlantorchEnergy", active,
                this.plantorchesParticles[index].gameObject);
            // The count has to stay in step with the torch events, because it indexes
            // progressMultipliers.
            activePlantorches += active ? 1 : -1;
            if (activePlantorches == plantorches.Count)
            {
                this.PlaySound("Sfx/Boss3b/BouStrike");
            }
        }

        private void RemoveAllLights()
        {
            Player.FirstPlayer().InterruptLight();
            lightOrbOpacityFade.FadeOut(LIGHT_ORB_FADE_OUT_TIME);
            lightOrbLightFade.FadeOut(LIGHT_ORB_FADE_OUT_TIME);
            foreach (Plantorch plantorch in plantorches)
            {
                plantorch.Activated = false;
            }
        }

        private IEnumerator<object> OnDefeat()
        {
            bouLaser.Disappear(LASER_DISAPEAR_TIME);
            yield return new WaitWhile(bouLaser.IsFading);
            SingletonBehaviour<LayoutSoundsManager>.Instance.StopLayoutSound(
                "Sfx/Boss3b/LaserClash", null);
            this.PlaySound("Sfx/Boss3b/LaserEnd");
            this.PlaySound("Sfx/Boss3b/BouShieldExplosion");

            // Setting the minimum to twice the maximum makes the fade-out grow the shield instead
            // of shrinking it, which makes it look like it bursts.
            bouShieldSizeFade.MinValue = bouShieldSizeFade.MaxValue * 2f;
            bouShieldSizeFade.FadeOut(LASER_DISAPEAR_TIME);
            bouShieldOpacityFade.FadeOut(LASER_DISAPEAR_TIME);
            laserClashParticles.SetEmissionEnabled(false, true);
            bossLaser.FinalFade(LASER_DISAPEAR_TIME);

            yield return new WaitWhile(bossLaser.IsFading);

            Bou.Instance.FadeOut(BOSS_LASER_FADE_IN_TIME);
            RemoveAllLights();
            bouDeathShockWave.Activate(LASER_DISAPEAR_TIME);
        }

        private IEnumerator<object> OnVictory()
        {
            // The victory scene can be skipped while the mode is Skip. Reaching the end of the
            // scene without a skip switches to None and moves on to the end of the level.
            RestartMode = RestartType.Skip;
            using (IEnumerator<object> victoryScript = Do1_OnVictory())
            {
                // SkipIfPossible sets endSceneSkipped, which stops this loop from advancing the
                // scripted scene, so it does not run alongside SkipScript.
                while (!endSceneSkipped)
                {
                    if (victoryScript.MoveNext())
                    {
                        yield return victoryScript.Current;
                    }
                    else
                    {
                        RestartMode = RestartType.None;
                        StartCoroutine(EndOfLevelScript());
                        break;
                    }
                }
            }
        }

        private IEnumerator<object> Do1_OnVictory()
        {
            DialogText dialog = DialogText.Instance;
            Player player = Player.FirstPlayer();
            Bou bou = Bou.Instance;
            Timer timer = CreateTimer(LASER_DISAPEAR_TIME);

            // Music
            Singleton<GameEngine>.Instance.CurrentMusic = null;

            // Interrupt sounds and effects from the fight
            this.StopSound("Sfx/Boss3b/OrbCharge", this.shadowOrbOpacityFade.gameObject);
            this.StopSound("Sfx/Boss3b/OrbExplosion");
            superAttackColorFade.gameObject.layer = (int)Layer.Default;
            superAttackColorFade.FadeOut(0.5f);
            superAttackParticles.SetEmissionEnabled(false);
            superAttackChildParticles.SetEmissionEnabled(false);
            shadowOrbParticles.SetEmissionEnabled(false);
            shadowOrbOpacityFade.FadeOut(0.5f);
            shadowOrbLightFade.FadeOut(0.5f);

            // Disable arms
            leftArm.Attacking = false;
            rightArm.Attacking = false;

            // Disable lasers
            bossLaser.Disappear(LASER_DISAPEAR_TIME);
            yield return new WaitWhile(bossLaser.IsFading);

            SingletonBehaviour<LayoutSoundsManager>.Instance.StopLayoutSound(
                "Sfx/Boss3b/LaserClash", null);
            this.StopSound("Sfx/Boss3b/BouStrike");
            this.PlaySound("Sfx/Boss3b/LaserEnd");
            laserClashParticles.SetEmissionEnabled(false, true);
            bouLaser.FinalFade(LASER_DISAPEAR_TIME);
            yield return new WaitWhile(bouLaser.IsFading);

            // Dialog
            if (skipMessage != null)
            {
                skipMessage.FadeIn(0.5f);
            }
            else
            {
                skipMessage = Layout.GetSkipMessage();
            }
            RemoveAllLights();

            dialog.BouSays("Level S 3-Ge D4",
                DialogPosition.SafeGet(0),
                new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 1f, 0.5f, 0.5f));
            // Boss shrinking
            this.PlaySound("Sfx/Boss3b/BossCollapse");
            bossLaserChargeParticles.SetEmissionEnabled(true);

            var sprites = bossBody.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sprite in sprites)
            {
                foreach (var variation in sprite.GetComponents<AbstractVariation>())
                {
                    variation.StopVariation();
                }

                // Parts are moved under shrinkingParts before measuring, so their distance is
                // taken from that centre.
                sprite.transform.SetParent(shrinkingParts);
                float distanceFromBossCenter =
                    Vector2.Distance(sprite.transform.position,
                        shrinkingParts.transform.position);
                var isBody = sprite.gameObject == bossBody.gameObject;
                // The body shrinks at once over 6 s. Other parts wait up to 4 s depending on their
                // distance, capped at 15 units, plus up to 1 s at random. For example, a part 7.5
                // units away waits 2 to 3 seconds.
                var waitTime = isBody
                    ? 0
                    : BOSS_PART_SHRINK_MAX_DELAY *
                     Mathf.Clamp01(distanceFromBossCenter / BOSS_PART_MAX_DISTANCE) +
                      BOSS_PART_SHRINK_DELAY_RANDOM * UnityEngine.Random.Range(0f, 1f);
                var fadeTime = isBody
                    ? BOSS_SHRINK_TIME
                    : BOSS_PART_SHRINK_TIME;
                StartCoroutine(ShrinkBodyPart(sprite, waitTime, fadeTime, !isBody));
            }
            yield return timer.WaitFor(3f);

            // Final effect
            finalRingParticles.Play();

            // Final reunion
            bouShieldOpacityFade.transform.SetParent(bou.transform);
            bou.MoveToward(BouPosition.SafeGet(0));
            yield return new WaitWhile(bou.IsMoving);
            bouFinalFader.position = bou.transform.position;
            bou.GoFakeMoving();
            bou.transform.parent = bouFinalFader;
            // The target point is turned into the fader parent's local space, because the position
            // fade works in local coordinates.
            this.bouFinalPositionFade.MaxValue =
                this.bouFinalFader.parent.InverseTransformPoint(
                    BouPosition.SafeGet(1)).To2D();
            this.bouFinalPositionFade.FadeIn(BOU_SHIELD_MOVE_TIME * 3f);
            yield return new WaitWhile(this.bouFinalPositionFade.IsFading);

            // Final dialog
            Singleton<GameEngine>.Instance.InGameCutscene = true;
            dialog.BouSays("Level S 3-Ge D5", DialogPosition.SafeGet(0), null);
            yield return dialog.WaitUntilNextDialog();

            dialog.BouSays("Level S 3-Ge D6", DialogPosition.SafeGet(0), null);
            yield return dialog.WaitUntilNextDialog();

            dialog.BouSays("Level S 3-Ge D7", DialogPosition.SafeGet(0), null);
            yield return dialog.WaitUntilNextDialog();

            Singleton<GameEngine>.Instance.InGameCutscene = false;

            // Elevate shield, make Bou fall
            bou.GetChildWithTag("LightChild").SetParent(this.bouShieldPositionFade.transform);
            this.bouShieldPositionFade.transform.parent = player.transform;
            this.bouShieldPositionFade.FadeOut(BOU_SHIELD_MOVE_TIME);
            // The shield shrinks from its current size down to a quarter of it, whatever size it
            // had reached.
            this.bouShieldSizeFade.MaxValue = this.bouShieldSizeFade.CurrentValue;
            this.bouShieldSizeFade.MinValue = this.bouShieldSizeFade.CurrentValue / 4;
            this.bouShieldSizeFade.BlinkOut(BOU_SHIELD_FADE_OUT_TIME / 3f, 0f,
                BOU_SHIELD_FADE_OUT_TIME / 3f);
            this.PlaySound("Sfx/Boss3b/BouFall");

            this.bouFinalPositionFade.CustomCurve =
                this.bouShieldSizeFade.CustomCurve;
            this.bouFinalPositionFade.MaxValue =
                this.bouFinalFader.parent.InverseTransformPoint(
                    BouPosition.SafeGet(2)).To2D();
            this.bouFinalPositionFade.FadeIn(BOU_SHIELD_MOVE_TIME);

            yield return new WaitWhile(this.bouFinalPositionFade.IsFading);

            this.bouFinalFader.SetParent(this.rotatingShrinkingParts);
            this.bouFinalPositionFade.CustomCurve =
                this.bouFinalSizeFade.CustomCurve;
            this.bouFinalPositionFade.FadeOut(BOU_SHIELD_MOVE_TIME);

            this.bouFinalSizeFade.FadeOut(BOU_SHIELD_MOVE_TIME);
            bou.FadeOut(BOU_SHIELD_MOVE_TIME);

            yield return new WaitWhile(bou.IsFading);

            this.StopSound("Sfx/Boss3b/BossCollapse");
            this.PlaySound("Sfx/Boss3b/FinalExplosion");

            Destroy(bou.gameObject);

            bossLaserChargeParticles.SetEmissionEnabled(false);
            finalRingParticles.SetEmissionEnabled(false);
            this.finalExplosionParticles.Play();

            yield return
                timer.WaitFor(this.finalExplosionParticles.main.duration * 0.8f);
            this.StopSound("Sfx/Boss3b/FinalExplosion");
            this.bouShieldOpacityFade.CustomCurve = this.bouShieldFadeOutCurve;
            this.bouShieldOpacityFade.FadeOut(BOU_SHIELD_FADE_OUT_TIME);

            yield return new WaitWhile(this.bouShieldOpacityFade.IsFading);
        }

        public void SkipIfPossible()
        {
            if (RestartMode == RestartType.Skip)
            {
                // Clearing the mode first means repeated skip requests start only one SkipScript.
                RestartMode = RestartType.None;
                endSceneSkipped = true;
                StartCoroutine(SkipScript());
            }
        }

        private IEnumerator<object> SkipScript()
        {
            DialogText dialog = DialogText.Instance;
            Bou bou = Bou.Instance;
            Timer timer = CreateTimer();

            this.StopAllSoundsGlobal("Sfx/Boss3b");
            var faderA = Layout.CreateGameObject("Prefabs/Basic/LayerFader").GetComponent<LayerFader>();
            faderA.SetInvisible();
            faderA.SetLayer("Cutscene Fade A");
            faderA.FadeInLayer(0.5f);
            yield return new WaitWhile(faderA.IsFading);
            Singleton<GameEngine>.Instance.InGameCutscene = true;

            // The shield may have been moved under Bou or the player, so it is disabled on its
            // own, because disabling this object's children would not reach it.
            this.bouShieldOpacityFade.gameObject.SetActive(false);
            foreach (Transform child in this.transform)
            {
                child.gameObject.SetActive(false);
            }

            if (bou != null)
            {
                Destroy(bou.gameObject);
            }
            dialog.FadeOut(0f);
            if (skipMessage != null)
            {
                skipMessage.FadeOut(0f);
            }
            RemoveAllLights();

            yield return timer.WaitFor(LIGHT_ORB_SPAWN_DELAY);

            Singleton<GameEngine>.Instance.InGameCutscene = false;
            faderA.FadeOutLayer(0.5f);
            yield return new WaitWhile(faderA.IsFading);
            StartCoroutine(EndOfLevelScript());
        }

        private IEnumerator<object> EndOfLevelScript()
        {
            // This assumes at least one portal is registered.
            Portal.Portals[0].Show();
            // The skip message may never have been created, or may already be fading out, so both
            // cases are checked.
            if (skipMessage != null && !skipMessage.HasFadeOut())
            {
                skipMessage.FadeOut(0.5f);
                yield return new WaitWhile(skipMessage.IsFading);
            }
            RestartMode = RestartType.Normal;
        }

        private IEnumerator<object> ShrinkBodyPart(SpriteRenderer sprite,
            float waitTime,
            float fadeTime, bool shouldRotate)
        {
            Timer timer = CreateTimer();
            yield return timer.WaitFor(waitTime);
            // Rotating parts move under rotatingShrinkingParts only when their delay ends, so each
            // one starts spinning as it begins to shrink.
            if (shouldRotate)
            {
                sprite.transform.SetParent(rotatingShrinkingParts);
            }
            sprite.GetComponent<PositionFade>().FadeOut(fadeTime);
            sprite.GetComponent<SpriteOpacityFade>().FadeOut(fadeTime);
            sprite.GetComponent<SizeFade>().FadeOut(fadeTime);
        }

        private enum TestType
        {
            Normal,
            TestVictory,
            TestDefeat
        }
    }
}
