/*
 * Runs a staged boss fight in which two arms and a head are beaten one per visit to this layout.
 * Static flags remember which parts are gone between layouts. InitLayout reads those flags, or
 * editor test toggles, to choose a Stage, an attack pattern and the attack positions.
 * CutsceneScript then plays either the full intro or the destruction of the part just beaten, and
 * OnLevelStarted launches the chosen pattern coroutine, which loops while fighting is true. The
 * patterns share attackTimer, chargeAura and the core parent, and they track running quick lasers
 * through laserCount. Do2_Awake must run before InitLayout, and InitLayout before the cutscene and
 * the level start.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using Priravia.Engine.Tools;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;

using Priravia.Timers;

using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Other;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Variation;

namespace Priravia.Behaviours.Main
{
	public class Boss3Manager : SingletonMainBehaviourModule<Boss3Manager>
	{

        /// <summary>
        /// Resource paths passed to Layout.CreateGameObject; lasers and laser explosions are
        /// parented under the core, and head explosions under each explosion point.
        /// </summary>
        public const string LASER_PREFAB = "Prefabs/InGame/Boss3Laser";
        public const string LASER_EXPLOSION_PREFAB = "Prefabs/InGame/Boss3LaserExplosion";
        public const string EXPLOSION_PREFAB = "Prefabs/InGame/Boss3Explosion";

        public const string BOTH_HANDS_MARKER = "BothHandsAttacks";
        public const string BOSS_SPAWN_MASK = "BossSpawnMask";
        /// <summary>
        /// These indices serve three uses: they are compared with prevLevelIndex and with
        /// OnLayoutEnd's argument, HEAD_INDEX picks the head portal in Portal.Portals, and
        /// FINAL_FORM_INDEX picks the final entry of the level's NextLevels.
        /// </summary>
        public const int LEFT_ARM_INDEX = 0;
        public const int RIGHT_ARM_INDEX = 1;
        public const int HEAD_INDEX = 2;
        public const int FINAL_FORM_INDEX = 3;

        /// <summary>
        /// Most timings derive from CYCLE_WAIT: CYCLE_WAIT / 3 is 0.5 s, CYCLE_WAIT / 5 is 0.3 s,
        /// CYCLE_WAIT * 4/3 is 2 s and CYCLE_WAIT * 2/3 is 1 s.
        /// </summary>
        private const float CYCLE_WAIT = 1.5f;
        private const float LASER_POINTER_FADE_IN = 0.75f;
        private const float LASER_CHARGE_TIME = 1.25f;
        public const float LASER_POINTER_BLINK_OUT_TIME = 0.2f;
        private const float LASER_FADE_IN = 0.3f;
        private const float LASER_FADE_OUT = 0.3f;
        private const float SUPER_ATTACK_CHARGE_TIME = 2.5f;
        private const float BH_FIRST_RESET_WAIT = 1.0f;
        private const float BH_SECOND_RESET_WAIT = 0.2f;
        private const float BH_CHARGE_TIME = 2.0f;
        public const float NORMAL_LASER_SIZE = 1.5f;
        private const float BIG_LASER_SIZE = 3f;

        private const float HEAD_START_POS = 30f;
        private const float BODY_FADE_IN = 3f;
        private const float HEAD_FINAL_MOVE = 4f;
        private const float HEAD_FADE_OUT = 3f;

        private const float ORB_FINAL_SIZE = 10f;
        private const float ORB_FINAL_FADE = 3f;

        /// <summary>
        /// Colour given to the layout fader just before switching to the final-form level.
        /// </summary>
        public static readonly Color finalFadeColor = PriraviaUtils.Color(205, 0, 255, 255);

        [SerializeField] private AnimationCurve defaultMovement;
		[SerializeField] private AnimationCurve attackMovement;
        [SerializeField] private AnimationCurve explosionMovement;
		[SerializeField] private AnimationCurve chargeMovement;
		[SerializeField] private AnimationCurve destroyedMovement;
		[SerializeField] private Sprite strongPulse;

		/// <summary>
		/// Static so they survive the layout reloads between boss parts; InitLayout resets them
		/// only on a fresh start outside the editor, and OnLayoutEnd sets them.
		/// </summary>
		private static bool leftHandDestroyed = false;
		private static bool rightHandDestroyed = false;
		private static bool headDestroyed = false;
		private Boss3Arm leftArm;
		private Boss3Arm rightArm;
		private Boss3Arm activeArm;
        /// <summary>
        /// One opacity fade per child of Body, but vertical variations only for children that have
        /// one, so the two lists can differ in length.
        /// </summary>
        private List<SpriteOpacityFade> bodyOpacityFades = new List<SpriteOpacityFade>();
        private List<VerticalVariation> bodyVerticalVars = new List<VerticalVariation>();
        private PositionFade headPositionFade;
        private VerticalVariation headVerticalVar;
        private HorizontalVariation headHorizontalVar;
        private Transform core;
        private PulseEmitter pulseEmitter;
        private EnergyChargeAura chargeAura;
        private ParticleSystem ringEmitter;
        private MaterialOpacityFade headOpacityFade;
        private List<Transform> explosions = new List<Transform>();
        private SizeFade orbSizeFade;
        private SizeVariation orbSizeVar;
        /// <summary>
        /// Minus one means no previous boss part, which InitLayout treats as a fresh start.
        /// </summary>
        private int prevLevelIndex = -1;


        [Header("Test")]
		[SerializeField] private bool testLeftHandDestroyed;
		[SerializeField] private bool testRightHandDestroyed;
		[SerializeField] private bool testHeadDestroyed;

		private bool fighting;
		private Timer attackTimer;

		private List<Vector2> attackPositions = new List<Vector2>();
		/// <summary>
		/// Left null for the Final stage, so OnLevelStarted starts no attack loop there.
		/// </summary>
		private GameEngineFunction<IEnumerator<object>> pattern;
		/// <summary>
		/// Number of FireQuickLaser coroutines still running; patterns wait on IsFiringQuickLaser
		/// until it drops back to zero.
		/// </summary>
		private int laserCount;
        /// <summary>
        /// Read by PortalOpen for the head portal; HeadPattern clears it during a volley and sets
        /// it again afterwards.
        /// </summary>
        private bool lastPortalOpen = true;

		public Boss3Stage Stage { get; private set; }
		public AnimationCurve DefaultMovement { get { return defaultMovement; } }
		public AnimationCurve AttackMovement { get { return attackMovement; } }
		public AnimationCurve ExplosionMovement { get { return explosionMovement; } }
		public AnimationCurve ChargeMovement { get { return chargeMovement; } }
		public AnimationCurve DestroyedMovement { get { return destroyedMovement; } }
        public Sprite StrongPulse { get { return strongPulse; } }

		protected sealed override bool StartsActive()
		{
			return true;
		}

		/// <summary>
		/// Looks up all boss parts by child name, so renaming any of these children in the prefab
		/// breaks the lookups here.
		/// </summary>
		protected sealed override void Do2_Awake()
		{
            // Components
            leftArm = this.GetChildWithName("Boss3LeftArm").GetComponent<Boss3Arm>();
			rightArm = this.GetChildWithName("Boss3RightArm").GetComponent<Boss3Arm>();
            Transform head = this.GetChildWithName("Head");
            headPositionFade = head.GetComponent<PositionFade>();
            headVerticalVar = head.GetComponent<VerticalVariation>();
            headHorizontalVar = head.GetChildWithName("Blocks").GetComponent<HorizontalVariation>();
            headOpacityFade = head.GetComponent<MaterialOpacityFade>();
            core = head.GetChildWithName("Core");
            pulseEmitter = core.GetChildWithName("PulseEmitter").GetComponent<PulseEmitter>();
            chargeAura = core.GetChildWithName("ChargeParticles").GetComponent<EnergyChargeAura>();
            chargeAura.Sound = "Sfx/Boss3/LaserCharge";

			ringEmitter = core.GetChildWithName("RingEmitter").GetComponent<ParticleSystem>();
			// The ring emitter stays silent until the cutscenes turn emission on for the scream
			// moments.
			ringEmitter.SetEmissionEnabled(false, false);
			RegisterParticleSystem(ringEmitter);

            Transform orb = pulseEmitter.GetChildWithTag("AnimatedSprite");
            orbSizeVar = orb.GetComponent<SizeVariation>();
            orbSizeFade = orb.GetComponent<SizeFade>();

            Transform explosionsT = head.GetChildWithName("Explosions");
            // Explosion points are kept in child order; the final cutscene uses the first three
            // one by one and then the rest in a loop.
            foreach(Transform explosionT in explosionsT)
            {
                explosions.Add(explosionT);
            }

            // Fadings
            Transform body = this.GetChildWithName("Body");
            foreach (Transform bodyPart in body)
            {
                bodyOpacityFades.Add(bodyPart.GetComponent<SpriteOpacityFade>());
                VerticalVariation bodyVert = bodyPart.GetComponent<VerticalVariation>();
                if(bodyVert != null)
                {
                    bodyVerticalVars.Add(bodyVert);
                }
            }

            RegisterGlobalSound("Sfx/Boss3");

			// Shared by every attack pattern.
			attackTimer = CreateTimer(1f);
		}

        public sealed override void Do1_Start()
		{
			ringEmitter.Play();
		}

		/// <summary>
		/// Picks the stage from the destroyed flags. For example, in the editor on a fresh start
		/// with testHeadDestroyed, all three flags become true, prevLevelIndex becomes HEAD_INDEX
		/// and Stage becomes Final.
		/// </summary>
		public void InitLayout(int prevLevelIndex)
		{
            CutsceneSoundsManager.Instance.transform.SetGlobalPosition2D(0f, 15f);
            this.prevLevelIndex = prevLevelIndex;
			if (prevLevelIndex == -1)
			{
				if (Application.isEditor)
				{
					// A destroyed head implies both hands are destroyed, so the head test toggle
					// also forces both hand flags.
					leftHandDestroyed = testLeftHandDestroyed || testHeadDestroyed;
					rightHandDestroyed = testRightHandDestroyed || testHeadDestroyed;
					headDestroyed = testHeadDestroyed;
                    if (testHeadDestroyed)
                    {
                        this.prevLevelIndex = HEAD_INDEX;
                    }
                    else if (testLeftHandDestroyed)
                    {
                        this.prevLevelIndex = LEFT_ARM_INDEX;
                    }
                    else if (testRightHandDestroyed)
                    {
                        this.prevLevelIndex = RIGHT_ARM_INDEX;
                    }
				}
				else
				{
					leftHandDestroyed = false;
					rightHandDestroyed = false;
					headDestroyed = false;
				}
			}

			// The head check comes first and the both-hands check second, so one destroyed hand
			// leaves the opposite arm active: rightHandDestroyed alone gives the LeftHand stage
			// with leftArm.
			if (headDestroyed)
			{
				Stage = Boss3Stage.Final;
			}
			else if (leftHandDestroyed && rightHandDestroyed)
			{
				Stage = Boss3Stage.Head;
				pattern = HeadPattern;
			}
			else if (rightHandDestroyed)
			{
				Stage = Boss3Stage.LeftHand;
				pattern = OneHandPattern;
				activeArm = leftArm;
			}
			else if (leftHandDestroyed)
			{
				Stage = Boss3Stage.RightHand;
				pattern = OneHandPattern;
				activeArm = rightArm;
			}
			else
			{
				Stage = Boss3Stage.BothHands;
				pattern = BothHandsPattern;
			}

            // The marker name is the stage name plus "Attacks", for example "BothHandsAttacks".
            // Its AttackPositions children are appended in order, because the patterns use them by
            // index.
            foreach (Transform attackPosition in MapedBehaviour<string, AreaMarker>.Get(Stage + "Attacks").GetChildWithName("AttackPositions"))
			{
				attackPositions.Add(attackPosition.position);
            }
		}

		/// <summary>
		/// Sets the destroyed flag matching the index of the level being entered; any other index
		/// changes nothing.
		/// </summary>
		public void OnLayoutEnd(int nextLevelIndex)
		{
			switch (nextLevelIndex)
			{
				case LEFT_ARM_INDEX:
					leftHandDestroyed = true;
					break;
				case RIGHT_ARM_INDEX:
					rightHandDestroyed = true;
					break;
				case HEAD_INDEX:
					headDestroyed = true;
					break;
			}
		}

		/// <summary>
		/// Coroutine with two branches. The BothHands stage plays the full intro with Kora and Bou.
		/// Every other stage plays the destruction of the part just beaten, or, for Final, the
		/// head's death and the switch to the final-form level.
		/// </summary>
		public IEnumerable<object> CutsceneScript()
		{
            DialogText dialog = DialogText.Instance;
            Player player = Player.FirstPlayer();
            Bou bou = Bou.Instance;
            Timer timer = new PauseTimer(1f);

            bool isFirstPart = Stage == Boss3Stage.BothHands;

            Kora kora = null;
            LayerFader faderB = null;
            LayerFader faderC = null;
			if (isFirstPart)
            {
                // Two layer faders on separate cutscene layers are lifted one after the other to
                // reveal the scene in stages.
                faderB = Layout.CreateGameObject("Prefabs/Basic/LayerFader").GetComponent<LayerFader>();
                faderB.SetLayer("Cutscene Fade B");

                faderC = Layout.CreateGameObject("Prefabs/Basic/LayerFader").GetComponent<LayerFader>();
                faderC.SetLayer("Cutscene Fade C");

                SoundListener.Instance.Detach();

                // The player object is hidden and a Kora object takes its place at the same
                // position for the intro; both are swapped back near the end.
                player.gameObject.SetActive(false);

                kora = Layout.CreateGameObject("Prefabs/InGame/Kora").GetComponent<Kora>();
                kora.SetInvisible();
                kora.TurnLeft();
                kora.GoLookingUp();
                kora.SetCollisionActive(false);
                kora.SetPosition(player.transform.position);
                kora.SetLayer("Cutscene Foreground");

                bou.SetInvisible();
                bou.SetCutsceneLayerMode(true);

                leftArm.PrepareForIntro();
                rightArm.PrepareForIntro();
                headVerticalVar.Active = false;

                // The head starts 30 units up; the position fade started later moves it from there
                // over the 3 s body fade-in.
                headPositionFade.CurrentValue = new Vector2(0f, HEAD_START_POS);

                foreach(SpriteOpacityFade bodyOpacityFade in bodyOpacityFades)
                {
                    bodyOpacityFade.SetCurrentValueToMin();
                }
            }

            dialog.VerticalVarActive = true;

            yield return new WaitForEndOfFrame();

            foreach (Portal portal in Portal.Portals)
            {
                if(portal != null)
                {
                    portal.HideInstantly();
                }
            }

			if (isFirstPart)
            {
                CutsceneScenery.PrepareFadeIn();
                HiddenScenery.PrepareFadeIn();
			}
			else
			{
				// Arms beaten on earlier visits vanish at once, while the arm whose level was just
				// left (prevLevelIndex matches) is kept so its Destroy animation can play below.
				if (leftHandDestroyed && prevLevelIndex != LEFT_ARM_INDEX)
				{
					leftArm.DestroyInstantly();
				}
				if (rightHandDestroyed && prevLevelIndex != RIGHT_ARM_INDEX)
				{
					rightArm.DestroyInstantly();
				}
			}

			// Everything after this waits until the layout fader shows the layout.
			yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

            DialogText skipMessage = Layout.GetSkipMessage();

            if (isFirstPart)
            {
            this.PlaySound("Sfx/Cutscene/Boss3Intro");
            kora.FadeIn(3f);
            CutsceneScenery.FadeIn(3f);

            // CYCLE_WAIT * 4/3 gives a 2 s pause.
            yield return timer.WaitFor(CYCLE_WAIT * 4f/3f);

            dialog.NaratorSays("Level S 3-G D1", DialogPosition.SafeGet(0), new DialogParams(true, null, 3f));
            yield return dialog.WaitUntilNextDialog();

            kora.GoIdle();
            bou.FadeIn(CYCLE_WAIT * 4f/3f);

            yield return timer.WaitFor(SUPER_ATTACK_CHARGE_TIME);

            GameEngine.Instance.CurrentAmbiance = "Ambiance/World3/Amb4";
            faderB.FadeOutLayer(CYCLE_WAIT);
            yield return new WaitWhile(faderB.IsFading);

            HiddenScenery.FadeIn(2f);

            faderC.FadeOutLayer(CYCLE_WAIT);
            yield return new WaitWhile(faderC.IsFading);

            CutsceneScenery.ResetToNormalLayer();
            kora.SetLayer("Actors");
            bou.SetCutsceneLayerMode(false);

            yield return timer.WaitFor(0.5f);

            dialog.BouSays("Level S 3-G D2", DialogPosition.SafeGet(1));
            yield return dialog.WaitUntilNextDialog();

            // The arms attack one after the other, with 0.5 s between them, and each waits for its
            // movement to finish.
            leftArm.IntroAttack();
            yield return new WaitWhile(leftArm.IsMoving);
			yield return timer.WaitFor(0.5f);
			rightArm.IntroAttack();
            yield return new WaitWhile(rightArm.IsMoving);
            yield return timer.WaitFor(0.2f);

            foreach (SpriteOpacityFade bodyOpacityFade in bodyOpacityFades)
            {
                bodyOpacityFade.FadeIn(BODY_FADE_IN);
            }

            this.PlaySound("Sfx/Boss3/Appear");
            headPositionFade.FadeOut(BODY_FADE_IN);

			yield return timer.WaitFor(CYCLE_WAIT);

			this.PlaySound("Sfx/Boss3/Arrival");
			yield return new WaitWhile(headPositionFade.IsFading);

			headVerticalVar.Active = true;

            yield return timer.WaitFor(0.2f);
            leftArm.ResetPosition();
			yield return timer.WaitFor(0.4f);
			rightArm.ResetPosition();
			yield return new WaitWhile(rightArm.IsMoving);

			dialog.BouSays("Level S 3-G D3", DialogPosition.SafeGet(1));
			yield return dialog.WaitUntilNextDialog();

			this.PlaySound("Sfx/Boss3/HeadScream");
			ringEmitter.SetEmissionEnabled(true, false);

			yield return timer.WaitFor(0.5f);
			headHorizontalVar.ResetVariationAndActivate(true, true);

			yield return timer.WaitFor(LASER_POINTER_FADE_IN);
            skipMessage.FadeOut(0.5f);
            // A white fade covers the swap from Kora back to the player and the removal of the
            // spawn mask.
            faderB.SetColorToWhite();
            faderB.FadeInLayer(CYCLE_WAIT);
            yield return new WaitWhile(faderB.IsFading);

			headHorizontalVar.StopVariationAndResetValue();
			ringEmitter.SetEmissionEnabled(false, false);

            Destroy(kora.gameObject);
            player.gameObject.SetActive(true);
            SoundListener.Instance.AttachTo(player.transform);

            MapedBehaviour<string, AreaMarker>.Get(BOSS_SPAWN_MASK).gameObject.SetActive(false);

			yield return timer.WaitFor(CYCLE_WAIT * 2f/3f);
            faderB.FadeOutLayer(CYCLE_WAIT);
            yield return new WaitWhile(faderB.IsFading);
            }
            else
            {
                MapedBehaviour<string, AreaMarker>.Get(BOSS_SPAWN_MASK).gameObject.SetActive(false);
                // Head moves for HEAD_FINAL_MOVE (4 s); explosions land at 0.68 s, 2 s and 3.32 s
                // into it, so explosions needs at least three children.
                if (Stage == Boss3Stage.Final)
                {
					this.PlaySound("Sfx/Boss3/HeadFinalMove");

                    headVerticalVar.Active = false;
                    headPositionFade.CustomCurve = DestroyedMovement;
					headPositionFade.FadeIn(HEAD_FINAL_MOVE);

					yield return timer.WaitFor(0.68f);
                    SpawnExplosion(explosions[0], "Sfx/Boss3/HeadExplosion");
					yield return timer.WaitFor(1.32f);
                    SpawnExplosion(explosions[1], "Sfx/Boss3/HeadExplosion");
                    yield return timer.WaitFor(1.32f);

					this.PlaySound("Sfx/Boss3/HeadFinalScream");
					ringEmitter.SetEmissionEnabled(true, false);
                    SpawnExplosion(explosions[2], "Sfx/Boss3/HeadExplosion");

					yield return new WaitWhile(headPositionFade.IsFading);
					headHorizontalVar.ResetVariationAndActivate(true, true);
					headOpacityFade.FadeOut(HEAD_FADE_OUT);

                    for(int i = 3; i < explosions.Count; i++)
                    {
					    // The gap shrinks from 0.3 s toward 0.15 s as i grows: with ten explosion
					    // points, i = 3 waits 0.255 s and i = 9 waits 0.165 s.
					    yield return attackTimer.WaitFor(Mathf.Lerp(0.3f, 0.15f, (float)i / explosions.Count));
                        SpawnExplosion(explosions[i], "Sfx/Boss3/HeadExplosion");
                    }

                    pulseEmitter.EmitPulse();

					ringEmitter.SetEmissionEnabled(false, false);

					yield return new WaitWhile(headOpacityFade.IsFading);
					headHorizontalVar.StopVariationAndResetValue();

                    // Waits for any running orb size fade to stop before giving it a new curve and
                    // a 10 by 10 target.
                    yield return new WaitWhile(orbSizeFade.IsFading);

                    yield return timer.WaitFor(0.1f);

					this.PlaySound("Sfx/Boss3/OrbGrowth");
                    orbSizeVar.Active = false;
                    orbSizeFade.CustomCurve = DestroyedMovement;
                    orbSizeFade.MaxValue = new Vector2(ORB_FINAL_SIZE, ORB_FINAL_SIZE);
                    orbSizeFade.FadeIn(ORB_FINAL_FADE);

                    // The layout changes 2.25 s into the 3 s orb growth, unless a layout change is
                    // already under way.
                    yield return timer.WaitFor(2.25f);
                    if (!GameEngine.Instance.LayoutChangeStarted)
                    {
                        LayoutFader.Instance.SetColor(finalFadeColor);
                        GameEngine.Instance.GoToLayout(((Level)GameEngine.Instance.CurrentLayout).NextLevels[FINAL_FORM_INDEX]);
                    }
                }
                else if (leftHandDestroyed && prevLevelIndex == LEFT_ARM_INDEX)
                {
                    leftArm.Destroy();
                    yield return new WaitWhile(leftArm.IsMoving);
                }
                else if (rightHandDestroyed && prevLevelIndex == RIGHT_ARM_INDEX)
                {
                    rightArm.Destroy();
                    yield return new WaitWhile(rightArm.IsMoving);
                }
                skipMessage.FadeOut(0.5f);
            }
		}

		/// <summary>
		/// After a restart, hides the portals and the spawn mask again and removes every destroyed
		/// arm instantly, whichever level came before.
		/// </summary>
		public IEnumerable<object> OnLayoutRestarted()
		{
            yield return new WaitForEndOfFrame();

			MapedBehaviour<string, AreaMarker>.Get(BOSS_SPAWN_MASK).gameObject.SetActive(false);

            foreach (Portal portal in Portal.Portals)
            {
                if(portal != null)
                {
                    portal.HideInstantly();
                }
            }

			if (leftHandDestroyed)
			{
				leftArm.DestroyInstantly();
			}
			if (rightHandDestroyed)
			{
				rightArm.DestroyInstantly();
			}
		}

		/// <summary>
		/// Turns fighting on, swaps the ambiance for the fight music and starts the stage's
		/// pattern, if it has one.
		/// </summary>
		public void OnLevelStarted()
		{
			fighting = true;

			GameEngine.Instance.CurrentAmbiance = null;
			GameEngine.Instance.CurrentMusic = "Music/World3/Zik3";

			if (pattern != null)
			{
				StartCoroutine(pattern());
			}
		}

		/// <summary>
		/// Loop for the BothHands stage. Both arms strike in turn, then the charge aura builds
		/// while the arms reset, and a single reused laser is aimed at position 0 and swept to
		/// position 1. It needs at least two attack positions.
		/// </summary>
		private IEnumerator<object> BothHandsPattern()
		{
			var laser = Layout.CreateGameObject(LASER_PREFAB, core).GetComponent<Boss3Laser>();

			while (fighting)
			{
                leftArm.Attack();
                yield return new WaitWhile(leftArm.IsMoving);
                yield return attackTimer.WaitFor(CYCLE_WAIT / 3);

                rightArm.Attack();
                yield return new WaitWhile(rightArm.IsMoving);
                yield return attackTimer.WaitFor(CYCLE_WAIT / 5);
                // BH_CHARGE_TIME (2 s) of charging overlaps the 1 s and 0.2 s waits and the right
                // arm's reset.
                chargeAura.FadeIn(BH_CHARGE_TIME);
                yield return attackTimer.WaitFor(BH_FIRST_RESET_WAIT);
                leftArm.ResetPosition();

                yield return attackTimer.WaitFor(BH_SECOND_RESET_WAIT);
                laser.FadeInPointer(attackPositions[0], LASER_POINTER_FADE_IN);

                rightArm.ResetPosition();
                yield return new WaitWhile(rightArm.IsMoving);

                this.PlaySound("Sfx/Boss3/LongLaser");
				// FireLaser runs on its own; this loop waits only on the laser's fade, not on the
				// aura or pulse that follows.
				StartCoroutine(FireLaser(laser, LASER_FADE_IN, NORMAL_LASER_SIZE));
				yield return new WaitWhile(laser.IsFading);

				laser.RotateTo(attackPositions[1], NORMAL_LASER_SIZE);
				yield return new WaitWhile(laser.IsFading);
				laser.FadeOut(LASER_FADE_OUT);
				yield return new WaitWhile(laser.IsFading);
                // The long laser sound is stopped only after the fade-out, so it spans the whole
                // sweep.
                this.StopSound("Sfx/Boss3/LongLaser");

				yield return attackTimer.WaitFor(CYCLE_WAIT);
			}
		}

		/// <summary>
		/// Loop for the one-hand stages. The active arm attacks, and then a quick laser starts at
		/// each attack position, 0.75 s apart. The arm resets only after laserCount shows that
		/// every quick laser has finished.
		/// </summary>
		private IEnumerator<object> OneHandPattern()
		{
			while (fighting)
			{
				activeArm.Attack();
				yield return new WaitWhile(activeArm.IsMoving);
				yield return attackTimer.WaitFor(CYCLE_WAIT / 5);

				foreach (Vector2 target in attackPositions)
				{
					StartCoroutine(FireQuickLaser(target));
					yield return attackTimer.WaitFor(LASER_POINTER_FADE_IN);
				}

				yield return new WaitWhile(IsFiringQuickLaser);
				yield return attackTimer.WaitFor(LASER_FADE_OUT);

				activeArm.ResetPosition();
				yield return new WaitWhile(activeArm.IsMoving);

				yield return attackTimer.WaitFor(CYCLE_WAIT);
			}
		}

		/// <summary>
		/// Loop for the Head stage. Quick lasers hit every attack position except the last. Two
		/// lasers then charge at the last position for 2.5 s, and only the first fires, at triple
		/// width, triggering the explosion placed there.
		/// </summary>
		private IEnumerator<object> HeadPattern()
		{
			var lasers = new []{
                Layout.CreateGameObject(LASER_PREFAB, core).GetComponent<Boss3Laser>(),
				Layout.CreateGameObject(LASER_PREFAB, core).GetComponent<Boss3Laser>(),
			};
			var explosion = Layout.CreateGameObject(LASER_EXPLOSION_PREFAB, core).GetComponent<Boss3LaserExplosion>();
            explosion.transform.SetGlobalPosition2D(attackPositions.LastElement());
            // The head portal is the one at HEAD_INDEX in the shared portal list.
            Portal portal = Portal.Portals[HEAD_INDEX];

			while (fighting)
			{
				for (int i = 0; i < attackPositions.Count - 1; i++)
				{
					StartCoroutine(FireQuickLaser(attackPositions[i]));
					yield return attackTimer.WaitFor(LASER_POINTER_FADE_IN);
				}

                // While the head portal is active, it is reported closed during the volley and
                // reopened after the big laser; if it is inactive, it is shown instead.
                if (portal.gameObject.activeInHierarchy)
                {
                	lastPortalOpen = false;
                    Portal.UpdatePortals();
                }

                yield return new WaitWhile(IsFiringQuickLaser);
				yield return attackTimer.WaitFor(0.3f);

                this.PlaySound("Sfx/Boss3/BigLaserCharge");
                lasers[0].FadeInPointerWithVar(attackPositions.LastElement(),
                                               LASER_POINTER_FADE_IN,
                                               SUPER_ATTACK_CHARGE_TIME,
                                               0f);
                // The second pointer gets a 0.5 variation offset against 0 for the first; it is
                // faded out as the first fires.
                lasers[1].FadeInPointerWithVar(attackPositions.LastElement(),
                                               LASER_POINTER_FADE_IN,
                                               SUPER_ATTACK_CHARGE_TIME,
                                               0.5f);
                chargeAura.FadeIn(SUPER_ATTACK_CHARGE_TIME);
				yield return new WaitWhile(chargeAura.IsFading);

                this.PlaySound("Sfx/Boss3/ShortLaser");
                lasers[1].FadeOut(0.2f);
                StartCoroutine(FireLaser(lasers[0], LASER_FADE_IN, BIG_LASER_SIZE));
				yield return new WaitWhile(lasers[0].IsFading);

                this.PlaySound("Sfx/Boss3/BigLaserExplosion");
                explosion.Explode();
				MainCamera.Instance.Shake(CYCLE_WAIT, BIG_LASER_SIZE);

				lasers[0].FadeOut(LASER_FADE_OUT);
				yield return new WaitWhile(lasers[0].IsFading);
				yield return attackTimer.WaitFor(LASER_FADE_OUT);

                if (portal.gameObject.activeInHierarchy)
                {
                	lastPortalOpen = true;
                    Portal.UpdatePortals();
                }
                else
                {
                    portal.Show();
                }

				yield return attackTimer.WaitFor(1f);
			}
		}

		/// <summary>
		/// Aims the laser's pointer and starts the shared charge aura together.
		/// </summary>
		private void FadeInLaserPointer(Boss3Laser laser, Vector2 target, float fadeInTime, float chargeTime)
		{
			laser.FadeInPointer(target, fadeInTime);
			chargeAura.FadeIn(chargeTime);
		}

		/// <summary>
		/// Starts the beam, then fades the aura out over 0.2 s. Only after that fade come the pulse
		/// and a camera shake; the coroutine does not wait for the beam itself.
		/// </summary>
		private IEnumerator<object> FireLaser(Boss3Laser laser, float fadeInTime, float width = NORMAL_LASER_SIZE)
		{
			laser.FireLaser(fadeInTime, width);
			chargeAura.FadeOut(0.2f);
            yield return new WaitWhile(chargeAura.IsFading);
			pulseEmitter.EmitPulse();
			MainCamera.Instance.Shake(1f, 1f);
		}

		/// <summary>
		/// Each call makes its own laser object and timer, so several can overlap. Because the
		/// count rises before the first yield, IsFiringQuickLaser is already true when the caller
		/// moves on.
		/// </summary>
		private IEnumerator<object> FireQuickLaser(Vector2 target)
		{
			laserCount++;
			Boss3Laser laser = Layout.CreateGameObject(LASER_PREFAB, core).GetComponent<Boss3Laser>();
			FadeInLaserPointer(laser, target, LASER_POINTER_FADE_IN, LASER_CHARGE_TIME);

            // After the pointer fade, waits 0.5 s more before firing, then fades the beam in and
            // out before the count drops.
            yield return new WaitWhile(laser.IsFading);
			Timer timer = CreateTimer(1f);
			yield return timer.WaitFor(0.5f);

            this.PlaySound("Sfx/Boss3/ShortLaser");
            StartCoroutine(FireLaser(laser, LASER_FADE_IN));
			yield return new WaitWhile(laser.IsFading);
			laser.FadeOut(LASER_FADE_OUT);
			yield return new WaitWhile(laser.IsFading);

			laserCount--;
		}

		/// <summary>
		/// Used with WaitWhile to hold a pattern until every quick laser coroutine has ended.
		/// </summary>
		private bool IsFiringQuickLaser()
		{
			return laserCount > 0;
		}

		/// <summary>
		/// Public so other code can spawn a head explosion under any transform with a chosen sound.
		/// </summary>
		public void SpawnExplosion(Transform parent, string sound)
		{
			Layout.CreateGameObject(EXPLOSION_PREFAB, parent);
			this.PlaySound(sound);
		}

		/// <summary>
		/// Only the head portal can report closed; every other index returns true.
		/// </summary>
		public bool PortalOpen(int index)
		{
			return index != HEAD_INDEX || lastPortalOpen;
		}
	}
}
