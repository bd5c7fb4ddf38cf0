/*
 * Drives a lava-level skull boss as coroutine scripts that chain the fade components, helpers and
 * timers of the SkullBossManager base. InitLayout must run before the scripts because it stores
 * the checkpoint flag and the lava object and hooks the lava's movement and trigger events.
 * Without a checkpoint, CutsceneScript makes the skull emerge and scream, and OnLevelStarted fires
 * the charge-and-laser attack. Each LavaTrigger collider the lava enters then advances a counter
 * that steers the skull through the lava, and when the lava stops, EndScript plays the finale and
 * loads the next level. With a checkpoint, OnLevelStarted jumps straight to EndScript.
 */
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using Priravia.Engine.Tools;
using Priravia.Timers;
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// Fields such as topAngleFade, laserResize and helpers such as SkullFadeIn come from the base.
    /// The fades here are paired the same way: FadeIn is used after setting MaxValue, and FadeOut
    /// after setting MinValue or on an already configured range.
    /// </summary>
    public class Boss4Manager : SkullBossManager<Boss4Manager>
    {

        /// <summary>
        /// Targets handed to positionFade, so they are in whatever space that fade drives;
        /// badPosition is instead given to the bad body's MoveTo.
        /// </summary>
        private static readonly Vector2 startPosition = new Vector2(30f, -40f);
        private static readonly Vector2 positionAfterLaser = new Vector2(-16f, -23f);
        private static readonly Vector2 positionBeforeEnd = new Vector2(33f, 305f);
        private static readonly Vector2 endPosition = new Vector2(25f, 350f);
        private static readonly Vector2 badPosition = new Vector2(-5.5f, 360f);

        private const float START_SKULL_ANGLE = -27f;
        /// <summary>
        /// Length of the opening emergence; the move out of the lava uses half of it (2s), and the
        /// dive back uses a quarter (1s) for sound and shake.
        /// </summary>
        private const float INIT_MOVE_TIME = 4f;

        private const float SCREAM_FADE_IN_TIME = 1.5f;
        private const float SCREAM_WAIT_TIME = 0.5f;
        private const float SCREAM_FADE_OUT_TIME = 0.5f;
        private const float SKULL_TOP_SCREAM_ANGLE = -20.5f;
        private const float SKULL_BOT_SCREAM_ANGLE = 59f;

        private const float CHARGE_ANIM_FADE_IN_TIME = 2f;
        private const float DELAY_BEFORE_ENERGY_ORB = 0.1f;
        private const float ENERGY_ORB_FADE_IN_TIME = 1.9f;
        private const float ENERGY_ORB_FADE_OUT_TIME = 0.3f;
        private const float SKULL_TOP_CHARGE_ANGLE = -34f;
        private const float SKULL_BOT_CHARGE_ANGLE = 60f;

        private const float LASER_ANIM_FADE_IN_TIME = 1f;
        private const float LASER_ANIM_FADE_OUT_TIME = 1f;
        private const float SKULL_TOP_LASER_ANGLE = -52f;
        private const float SKULL_BOT_LASER_ANGLE = 105f;
        private const float LASER_FADE_IN_TIME = 0.3f;
        private const float LASER_PARTICLES_EMITION_TIME = 0.2f;
        private const float LASER_FADE_OUT_TIME = 1.1999999f;

        private const float DELAY_AFTER_LASER = 1f;
        private const float AFTER_LASER_MOVE_TIME = 3f;

        private const float BEFORE_END_ANGLE = -80f;
        private const float DELAY_BEFORE_END_MOVE = 0.5f;
        private const float END_MOVE_TIME = 3f;

        private const float DELAY_BEFORE_SUPER_CHARGE = 0.3f;
        private const float SUPER_CHARGE_ANIM_FADE_IN_TIME = 5f;
        private const float DELAY_BEFORE_SUPER_ENERGY_ORB = 1f;
        private const float SUPER_ENERGY_ORB_FADE_IN_TIME = 4f;
        private const float SUPER_ENERGY_ORB_X_POSITION = -22f;
        private const float SUPER_ENERGY_ORB_SCALE = 2.5f;

        private const float DELAY_BEFORE_BAD_SPAWN = 3f;
        private const float BAD_FADE_IN = 4f;
        private const float BAD_ARM_ANGLE = 40f;
        private const float BOSS_HURT_ANIM_TIME = 1f;
        private const float BOSS_FADE_OUT_TIME = 1f;

        /// <summary>
        /// Seconds per world unit travelled in MoveInLava; a 40-unit segment takes 40 × 0.075 = 3s.
        /// </summary>
        private const float MOVE_TIME_IN_LAVA = 0.075f;

        public const string WORLD4_ZIK3 = "Music/World4/Zik3";

        // Animation curves.
        [Header("Animation Curves")]
        [SerializeField]
        private AnimationCurve skullScreamFade;
        [SerializeField]
        private AnimationCurve skullAngleFadeOut;
        [SerializeField]
        private AnimationCurve skullLaserFade;
        [SerializeField]
        private AnimationCurve auraFadeIn;
        [SerializeField]
        private AnimationCurve auraFadeOut;
        [SerializeField]
        private AnimationCurve laserFadeIn;
        [SerializeField]
        private AnimationCurve laserFadeOut;
        [SerializeField]
        private AnimationCurve endMove;
        [SerializeField]
        private AnimationCurve bossFadeOut;
        [SerializeField]
        private AnimationCurve badFadeIn;
        [SerializeField]
        private AnimationCurve simpleCurve;

        // Test.
        [Header("Test")]
        [SerializeField]
        private bool teleportPlayerOnTop;
        [SerializeField]
        private bool forceCheckpoint;

        // Others.
        private List<SpriteOpacityFade> opacityFades = new List<SpriteOpacityFade>();
        private PositionFade positionFade;
        private ParticleSystem lavaParticles;
        private ParticleSystem bossSpawnParticles;
        private ParticleSystem badOneShot;
        private TranslatingObject lava;
        private Transform lavaSoundContainer;
        /// <summary>
        /// Looked up under the same parent as this object, hidden instantly at cutscene start and
        /// restart, and shown only in EndScript.
        /// </summary>
        private Boss4bBody bad;
        private bool checkpoint;
        /// <summary>
        /// Number of LavaTrigger hits so far; its value picks the branch in Do_OnLavaTrigger.
        /// </summary>
        private int lavaTriggers;
        private Vector2 defaultPosition;
        /// <summary>
        /// Both are world vectors converted to lava-local space in InitLayout. If the lava were
        /// scaled 2 on each axis, unitInLava would be (0.5, 0.5) and the offset (-1.25, -7.25), so
        /// lava-local paths keep the same world distances.
        /// </summary>
        private Vector2 skullOffsetInLava;
        private Vector2 unitInLava;
        private float defaultAngle;
        private Timer timer;
        /// <summary>
        /// Used only by Do_PlayRockFallSound, so those overlapping sound coroutines don't wait on
        /// the script timer.
        /// </summary>
        private Timer rockFallTimer;
        public event GameEngineAction PortalReached;

        /// <summary>
        /// True from Awake until the bad's one-shot lands in EndScript.
        /// </summary>
        public bool LevelRestartAuthorized { get; private set; }

        private void OnPortalReached()
        {
            // Raising the event with no subscribers would throw, hence the null check.
            if (PortalReached != null)
            {
                PortalReached();
            }
        }

        public bool ForceCheckPoint
        {
            get
            {
                // The inspector flag only counts in the editor; builds always get false.
                return forceCheckpoint && Application.isEditor;
            }
        }

        protected sealed override void Do3_Awake()
        {
            positionFade = GetComponent<PositionFade>();
            // The lava particles sit under the top fade. The system is played in Do2_Start with
            // emission off, so the scripts only toggle emission to make lava spray.
            lavaParticles = topPositionFade.GetChildWithName("LavaParticles").GetComponent<ParticleSystem>();
            lavaParticles.SetEmissionEnabled(false);
            RegisterParticleSystem(lavaParticles);

            opacityFades.Add(topAuraOpacityFade);
            opacityFades.Add(topAngleFade.GetComponent<SpriteOpacityFade>());
            opacityFades.Add(botAngleFade.GetComponent<SpriteOpacityFade>());
            Transform parent = transform.parent;
            bad = parent.GetChildWithName("BadBody").GetComponent<Boss4bBody>();
            badOneShot = parent.GetChildWithName("BadOneShot").GetComponent<ParticleSystem>();

            // The resting pose is captured before any script moves the skull, so the emergence can
            // fade back to it.
            defaultPosition = transform.position;
            defaultAngle = transform.GetLocalAngle();

            RegisterGlobalSound("Sfx/Boss1");
            RegisterGlobalSound("Sfx/Boss4");
            RegisterGlobalSound(WORLD4_ZIK3);

            // Two timers let the sound coroutines wait alongside the main script's waits.
            timer = CreateTimer(1f);
            rockFallTimer = CreateTimer(1f);
            LevelRestartAuthorized = true;
        }

        protected sealed override void Do2_Start()
        {
            lavaParticles.Play();
        }

        public void InitLayout(bool checkpoint, TranslatingObject lava)
        {
            this.checkpoint = checkpoint;
            this.lava = lava;
            // Lava movement drives the finale: start only serves the editor teleport, stop
            // launches EndScript.
            this.lava.MoveTo.StartMoving += OnLavaStartMoving;
            this.lava.MoveTo.StopMoving += OnLavaStopMoving;
            // The skull's offset, one world vector below and left of a point, is expressed in lava
            // space for paths built relative to the lava.
            skullOffsetInLava = lava.transform.InverseTransformVector(new Vector2(-2.5f, -14.5f));
            unitInLava = lava.transform.InverseTransformVector(Vector2.one);
            lavaSoundContainer = lava.GetChildWithName("LavaSoundContainer");
            // The lava ambiance is attached to a container that tracks the first player, so the
            // sound stays near them.
            lavaSoundContainer.GetComponent<FollowObject>().objectToFollow = Player.FirstPlayer().gameObject;
            SingletonBehaviour<LayoutSoundsManager>.Instance.PlayLayoutSound("Sfx/LavaAmbiance", lavaSoundContainer);

            // Lava triggers are ignored after a checkpoint, so the skull's passes through the lava
            // are skipped there.
            if (!this.checkpoint)
            {
                lava.GetComponent<CollisionNotifier>().TriggerEnter += OnLavaTrigger;
            }

            bossSpawnParticles = lava.GetChildWithName("LavaTop").GetChildWithName("BossSpawnParticles").GetComponent<ParticleSystem>();
            bossSpawnParticles.SetEmissionEnabled(false);
            bossSpawnParticles.Play();
        }

        public IEnumerable<object> CutsceneScript()
        {
            yield return new WaitForEndOfFrame();     // Cause of Preloader, else the lava start moving before the layout start.
                                                      // Because we have to wait for the layout start before to start moving the skull, else the delay can be ignore.
            bad.FadeOut(0f);

            if (!checkpoint)           // No CutsceneScript for checkpoint.
            {
                // The angle starts tilted at -27 and fades out toward the default angle, while the
                // position rises from startPosition to the captured default.
                topAngleFade.CustomCurve = skullAngleFadeOut;
                topAngleFade.CurrentValue = START_SKULL_ANGLE;
                topAngleFade.MinValue = defaultAngle;
                positionFade.CustomCurve = simpleCurve;
                positionFade.CurrentValue = startPosition;
                positionFade.MaxValue = defaultPosition;

                yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);
                lavaParticles.SetEmissionEnabled(true);
                bossSpawnParticles.SetEmissionEnabled(true);

                // Skull emerge from the lava.
                this.PlaySound("Sfx/Boss4/Arrival");
                // Sound, shake, angle and position all share INIT_MOVE_TIME, so waiting on the
                // position alone covers them all.
                PlayRockFallSound(INIT_MOVE_TIME);
                SingletonBehaviour<MainCamera>.Instance.Shake(INIT_MOVE_TIME, 1f);
                topAngleFade.FadeOut(INIT_MOVE_TIME);
                positionFade.FadeIn(INIT_MOVE_TIME);
                yield return new WaitWhile(positionFade.IsFading);
                lavaParticles.SetEmissionEnabled(false);
                bossSpawnParticles.SetEmissionEnabled(false);

                // Skull scream.
                this.PlaySound("Sfx/Boss4/Scream");
                SkullFadeIn(SCREAM_FADE_IN_TIME, skullScreamFade, SKULL_TOP_SCREAM_ANGLE, SKULL_BOT_SCREAM_ANGLE);

                // The shake starts 0.6s into the 1.5s scream and lasts 1.5s, so it outlives the
                // scream animation by about 0.6s.
                yield return timer.WaitFor(0.6f);
                SingletonBehaviour<MainCamera>.Instance.Shake(SCREAM_FADE_IN_TIME, 8f);
                yield return new WaitWhile(IsSkullFading);
                yield return timer.WaitFor(SCREAM_WAIT_TIME);

                // Other time fade out.
                SkullFadeOut(SCREAM_FADE_OUT_TIME, skullLaserFade);
                yield return new WaitWhile(IsSkullFading);
            }
        }

        public IEnumerable<object> OnLayoutRestarted()
        {
            yield return new WaitForEndOfFrame();
            // A restart hides the bad body again, as CutsceneScript does.
            bad.FadeOut(0f);
        }

        public void OnLevelStarted()
        {
            // Ambiance is cleared so only the boss music, or the finale's silence on a checkpoint,
            // plays.
            GameEngine.Instance.CurrentAmbiance = null;
            StartCoroutine(checkpoint ? EndScript() : Do_OnLevelStarted());
        }

        private IEnumerator<object> Do_OnLevelStarted()
        {
            GameEngine.Instance.CurrentMusic = WORLD4_ZIK3;

            // Fade in skull charge animation.
            SkullAndAuraFadeIn(CHARGE_ANIM_FADE_IN_TIME, simpleCurve, auraFadeIn, SKULL_TOP_CHARGE_ANGLE, SKULL_BOT_CHARGE_ANGLE);
            this.PlaySound("Sfx/Boss1/Laser");
            yield return timer.WaitFor(DELAY_BEFORE_ENERGY_ORB);
            EnergyOrbFadeIn(ENERGY_ORB_FADE_IN_TIME);
            yield return new WaitWhile(IsSkullFading);

            // Fade in skull laser animation.
            SkullFadeIn(LASER_ANIM_FADE_IN_TIME, skullLaserFade, SKULL_TOP_LASER_ANGLE, SKULL_BOT_LASER_ANGLE);
            // The laser animation and the orb fade-out start together; the beam appears only once
            // the 0.3s orb fade ends.
            EnergyOrbFadeOut(ENERGY_ORB_FADE_OUT_TIME);
            yield return new WaitWhile(laserEnergyOrbOpacityFade.IsFading);
            laserResize.gameObject.SetActive(true);     // Laser resize.
            laserParticles.SetEmissionEnabled(true);    // Laser particles.
            LaserFadeIn(LASER_FADE_IN_TIME, laserFadeIn);
            // The shake reuses the 1.5s scream duration rather than a laser constant.
            SingletonBehaviour<MainCamera>.Instance.Shake(SCREAM_FADE_IN_TIME, 3f);
            yield return new WaitWhile(laserResize.IsFading);

            // Fading out the beam starts right after it reaches full size; waiting on the skull
            // then covers the rest of the 1s laser animation begun before the orb faded.
            LaserFadeOut(LASER_FADE_OUT_TIME, laserFadeOut);

            yield return new WaitWhile(IsSkullFading);

            // Fade out skull charge and laser animation.
            SkullAndAuraFadeOut(LASER_ANIM_FADE_OUT_TIME, skullLaserFade, auraFadeOut);
            yield return new WaitWhile(laserResize.IsFading);
            laserResize.gameObject.SetActive(false);
            this.StopSound("Sfx/Boss1/Laser");

            yield return new WaitWhile(IsSkullFading);
            laserParticles.SetEmissionEnabled(false);          // Stop Laser particles.
            yield return timer.WaitFor(DELAY_AFTER_LASER);

            // The final move into the lava is not awaited; the coroutine ends while the skull is
            // still moving.
            this.PlaySound("Sfx/Boss4/EnterLava");
            positionFade.CustomCurve = simpleCurve;
            positionFade.MaxValue = positionAfterLaser;
            positionFade.FadeIn(AFTER_LASER_MOVE_TIME);
        }

        private IEnumerator<object> EndScript()
        {
            LayerFader faderC = Layout.CreateGameObject("Prefabs/Basic/LayerFader").GetComponent<LayerFader>();  // InstantiatePrefabAsGameObject works in the editor but not in build.
            // A fresh fader on its own layer, starting invisible, carries the one-shot flash and
            // the final darkening.
            faderC.SetLayer("Cutscene Fade C");
            faderC.SetInvisible();

            // Per Curve.
            topAngleFade.CustomCurve = endMove;
            // Same emergence pattern as the opening, but from positionBeforeEnd to endPosition
            // with the endMove curve and a steeper -80 start angle.
            topAngleFade.CurrentValue = BEFORE_END_ANGLE;
            topAngleFade.MinValue = defaultAngle;

            positionFade.CustomCurve = endMove;
            positionFade.CurrentValue = positionBeforeEnd;
            positionFade.MaxValue = endPosition;

            lavaParticles.SetEmissionEnabled(true);
            bossSpawnParticles.SetEmissionEnabled(true);
            yield return timer.WaitFor(DELAY_BEFORE_END_MOVE);

            this.PlaySound("Sfx/Boss4/LastMove");
            PlayRockFallSound(END_MOVE_TIME);
            SingletonBehaviour<MainCamera>.Instance.Shake(END_MOVE_TIME, 2f);
            topAngleFade.FadeOut(END_MOVE_TIME);
            positionFade.FadeIn(END_MOVE_TIME);
            yield return new WaitWhile(positionFade.IsFading);
            lavaParticles.SetEmissionEnabled(false);
            bossSpawnParticles.SetEmissionEnabled(false);

            // Super Charge.
            yield return timer.WaitFor(DELAY_BEFORE_SUPER_CHARGE);
            // A 5s charge; the orb follows 1s later with an 8s shake and the rock-fall sound.
            SkullAndAuraFadeIn(SUPER_CHARGE_ANIM_FADE_IN_TIME, simpleCurve, auraFadeIn, SKULL_TOP_CHARGE_ANGLE, SKULL_BOT_CHARGE_ANGLE);
            yield return timer.WaitFor(DELAY_BEFORE_SUPER_ENERGY_ORB);

            // Super energy orb shake.
            SingletonBehaviour<MainCamera>.Instance.Shake(8f, 4f);
            this.PlaySound("Sfx/Boss1/RockFall");

            // Super energy orb sound.
            this.PlaySound("Sfx/Boss4/LaserCharge");

            // Super energy Orb.
            laserEnergyOrbSizeFade.transform.SetLocalPositionX(SUPER_ENERGY_ORB_X_POSITION);
            laserEnergyOrbSizeFade.MaxValue = SUPER_ENERGY_ORB_SCALE;
            EnergyOrbFadeIn(SUPER_ENERGY_ORB_FADE_IN_TIME);

            // Spawn the bad.
            yield return timer.WaitFor(DELAY_BEFORE_BAD_SPAWN);
            this.PlaySound("Sfx/Boss4/BadArrival");
            bad.SpecialFadeIn(badFadeIn, BAD_FADE_IN);
            bad.MoveTo(badPosition, BAD_FADE_IN);

            // The bad launch a tonnerre.
            yield return timer.WaitFor(BAD_FADE_IN / 2f);
            bad.LeftArmCast(BAD_FADE_IN * 0.3f, BAD_ARM_ANGLE);

            // Bad One Shot.
            yield return timer.WaitFor(BAD_FADE_IN * 0.3f);
            this.StopSound("Sfx/Boss1/RockFall");
            this.PlaySound("Sfx/Boss4/BadOneShot");
            badOneShot.Play();

            // Reads the constant start lifetime of the one-shot particles. With a 2s lifetime, the
            // flash comes after 0.5s, and the shake and wait take the remaining 1.5s.
            float particleDuration = badOneShot.main.startLifetime.constant;
            yield return timer.WaitFor(particleDuration * 0.25f);
            faderC.BlinkInLayer(particleDuration * 0.25f, 0f, particleDuration * 0.25f, 0.5f, 0f);

            // After the One Shot.
            SingletonBehaviour<MainCamera>.Instance.Shake(particleDuration * 0.75f, 10f);
            yield return timer.WaitFor(particleDuration * 0.75f);
            // From here the level can no longer be restarted, and PortalReached subscribers are
            // notified before the death sequence.
            GameEngine.Instance.InGameCutscene = true;
            LevelRestartAuthorized = false;
            OnPortalReached();
            faderC.FadeInLayer(3f, 0.75f);
            this.StopSound("Sfx/Boss4/LaserCharge");
            this.PlaySound("Sfx/Boss4/Death");
            EnergyOrbFadeOut(ENERGY_ORB_FADE_OUT_TIME);
            // The vertical sway stops and the horizontal one restarts as a 1s hurt shake, then is
            // reset.
            verticalVar.StopVariation();
            horizontalVar.ResetVariationAndActivate(true, true);

            yield return timer.WaitFor(BOSS_HURT_ANIM_TIME);
            horizontalVar.StopVariationAndResetValue();
            // The aura's lower bound is zeroed before it fades out with the rest.
            topAuraOpacityFade.MinValue = 0f;

            // Fade away...
            foreach (SpriteOpacityFade fade in opacityFades)
            {
                fade.CustomCurve = bossFadeOut;
                fade.FadeOut(BOSS_FADE_OUT_TIME);
            }
            yield return new WaitWhile(opacityFades[0].IsFading);

            // Then go to the map.
            DialogText dialog = DialogText.Instance;
            // The dialog key is passed as is; the script waits until the dialog moves on before
            // leaving.
            dialog.SomeoneSays("Level S 4-F D1", DialogPosition.SafeGet(0), new DialogParams(true, null, 2f, 0.5f, 0.5f));
            yield return dialog.WaitUntilNextDialog();
            // The current layout is assumed to be a Level, and its first next level is loaded.
            GameEngine.Instance.GoToLayout(((Level)GameEngine.Instance.CurrentLayout).NextLevels[0]);
        }

        private void OnLavaStartMoving()
        {
            if (Application.isEditor && teleportPlayerOnTop)
            {
                // Editor-only shortcut that puts the first player at a fixed point when the lava
                // starts rising.
                Player.FirstPlayer().transform.SetGlobalPosition2D(-34f, 368f);
            }
        }

        private void OnLavaStopMoving()
        {
            // After a checkpoint, OnLevelStarted has already started EndScript, so this handler
            // can start a second run.
            StartCoroutine(EndScript());
        }

        private void OnLavaTrigger(Collider2D collider)
        {
            if (collider.CompareTag("LavaTrigger"))
            {
                lavaTriggers++;
                // The counter is incremented before the coroutine starts, so the switch sees this
                // hit's count.
                StartCoroutine(Do_OnLavaTrigger(collider.transform));
            }
        }

        private IEnumerator<object> Do_OnLavaTrigger(Transform area)
        {
            lavaParticles.SetEmissionEnabled(true);
            // Hits 1–3 run the shark-like passes, hit 4 raises the skull onto the lava, and hit 5
            // sinks it. Later hits only blink the emission on and off.
            switch (lavaTriggers)
            {
                // Move in Lava.
                case 1:
                case 2:
                case 3:
                    // MoveInLava builds lava-local positions, so the skull is parented to the lava
                    // first.
                    transform.SetParent(lava.transform);
                    // Odd hits flip the direction. The move factor grows 3, 6, 9 with the hit
                    // count, making each arc higher and wider.
                    foreach (object instruction in MoveInLava(lavaTriggers % 2 == 1, area, lavaTriggers * 3f))
                    {
                        yield return instruction;
                    }
                    break;

                // Move on lava (after first Rock Fall).
                case 4:
                    bossSpawnParticles.SetEmissionEnabled(true);
                    this.PlaySound("Sfx/Boss4/ExitLava");
                    PlayRockFallSound(INIT_MOVE_TIME / 2f);
                    SingletonBehaviour<MainCamera>.Instance.Shake(INIT_MOVE_TIME / 2f, 2f);
                    // The skull rises at the trigger's x, from 0.5 plus the offset's y up to 0.5
                    // in lava space, over 2s.
                    topAngleFade.CurrentValue = -10f;
                    positionFade.MaxValue = new Vector2(lava.transform.InverseTransformPoint(area.position).x, 0.5f);
                    positionFade.MinValue = positionFade.MaxValue + new Vector2(0f, skullOffsetInLava.y);
                    positionFade.SetCurrentValueToMin();
                    positionFade.FadeIn(INIT_MOVE_TIME / 2f);
                    yield return new WaitWhile(positionFade.IsFading);
                    break;

                // Move in lava again (After Rock Fall).
                case 5:
                    this.PlaySound("Sfx/Boss4/EnterLava");
                    PlayRockFallSound(INIT_MOVE_TIME / 4f);
                    SingletonBehaviour<MainCamera>.Instance.Shake(INIT_MOVE_TIME / 4f, 2f);
                    // Fading back to the minimum sinks the skull over 2s, but the rock-fall sound
                    // and shake last only 1s.
                    positionFade.FadeOut(INIT_MOVE_TIME / 2f);
                    yield return new WaitWhile(positionFade.IsFading);
                    bossSpawnParticles.SetEmissionEnabled(false);
                    // The skull leaves lava space and returns under the bad body's parent once it
                    // has sunk.
                    transform.SetParent(bad.transform.parent);
                    break;
            }

            lavaParticles.SetEmissionEnabled(false);
        }

        private IEnumerable<object> MoveInLava(bool direction, Transform area, float moveFactor)
        {
            Vector2 offset = skullOffsetInLava;   // Skull offset relative to its position.
            // The trigger area's left and right edges, converted to lava-local x, bound the path.
            float right = lava.transform.InverseTransformPoint(area.RightPos(0f, true)).x;
            float left = lava.transform.InverseTransformPoint(area.LeftPos(0f, true)).x;
            // A trapezoid from right to left: start one world unit below the 0.5 line, rise by
            // moveFactor world units while moving 2×moveFactor inward, cross, then descend. With
            // unit scale and factor 3: (R,-0.5), (R-6,3.5), (L+6,3.5), (L,-0.5).
            List<Vector2> positions = new List<Vector2>
            {
                new Vector2(right, 0.5f - unitInLava.y),
                new Vector2(right - 2f * moveFactor * unitInLava.x, 0.5f + moveFactor * unitInLava.y),
                new Vector2(left + 2f * moveFactor * unitInLava.x, 0.5f + moveFactor * unitInLava.y),
                new Vector2(left, 0.5f - unitInLava.y)
            };

            if (direction)
            {
                // When the direction flag is set, the sprite, the offset's x and the point order
                // are mirrored so the skull travels left to right facing its way.
                transform.SetLocalScaleX(transform.localScale.x * -1f);
                offset.x *= -1f; // The skull starting point is relative to the skull orientation.
                positions.Reverse();
            }

            // Initial setup.
            positionFade.CurrentValue = positions[0] + offset;
            // Plain fades are used here, so each segment moves evenly and the corners join without
            // easing.
            positionFade.UseCustomCurve = false;                // Use a litteral curve.

            // The skull start shaking.
            float shakeDuration = lava.transform.TransformVector(positions[0] - positions[3]).magnitude * MOVE_TIME_IN_LAVA;
            this.PlaySound("Sfx/Boss4/Shark");
            PlayRockFallSound(shakeDuration);
            SingletonBehaviour<MainCamera>.Instance.Shake(shakeDuration, 2f);
            // The skull in move.
            for (int i = 1; i < positions.Count; i++)
            {
                positionFade.MaxValue = positions[i] + offset;
                // Each segment's time is its world length × 0.075; a (6, 4) step lasts √52 × 0.075
                // ≈ 0.54s.
                positionFade.FadeIn(lava.transform.TransformVector(positions[i - 1] - positions[i]).magnitude * MOVE_TIME_IN_LAVA);
                yield return new WaitWhile(positionFade.IsFading);
            }
            this.StopSound("Sfx/Boss4/Shark");

            // Rectify.
            positionFade.UseCustomCurve = true; // Use the default curve.
            // The mirroring is undone so the next pass starts from the normal orientation.
            if (direction)
            {
                transform.SetLocalScaleX(transform.localScale.x * -1f);
            }
        }

        private void PlayRockFallSound(float duration)
        {
            StartCoroutine(Do_PlayRockFallSound(duration));
        }

        /// <summary>
        /// Each call plays the rock-fall sound and stops it after the duration, no matter what
        /// other calls or EndScript are still doing with it.
        /// </summary>
        private IEnumerator<object> Do_PlayRockFallSound(float duration)
        {
            this.PlaySound("Sfx/Boss1/RockFall");
            yield return rockFallTimer.WaitFor(duration);
            this.StopSound("Sfx/Boss1/RockFall");
        }
    }
}
