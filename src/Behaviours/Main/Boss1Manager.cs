/*
 * Runs the first skull boss in three parts: an intro cutscene that spawns it, a fight driven by a
 * state machine that steps once per fixed update, and a death sequence. CutsceneScript triggers
 * the spawn and raises bossSpawning until the spawn animator's state exit clears it.
 * OnLevelStarted then sets bossFighting and starts the attack and fruit timers. In Do1_FixedUpdate
 * the Boss1State value chooses a bullet attack or a multi-step laser, each step waiting on a
 * timer, fade or move before advancing, while fruits spawn on their own timer. OnTriggerEnter2D
 * moves the machine into the hurt states on fruit and rock hits, and the last hit hands off to
 * OnBossDefeated.
 */
using Fabric;
using JetBrains.Annotations;
using Priravia;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Other;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using Priravia.Engine.Tools;
using Priravia.StateMachines;
using Priravia.Timers;
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Behaviours.Main {
    /// <summary>
    /// Leans on SkullBossManager members such as the skull, aura, orb and laser fades. The
    /// declaration order of Boss1State matters, because the handlers compare states with &lt; and
    /// &gt;=.
    /// </summary>
    [UsedImplicitly]
    public class Boss1Manager : SkullBossManager<Boss1Manager> {
        private const string BOSS1_BULLET_PREFAB = "Prefabs/InGame/Boss1Bullet";
        private const string BOSS1_FRUIT_PREFAB = "Prefabs/InGame/Boss1Fruit";
        private const string BOSS1_FALLING_ROCK_PREFAB = "Prefabs/InGame/Boss1FallingRock";

        /// <summary>
        /// Hurt_Scream drops this many rocks from height 33: the first at the head's x minus 5, the
        /// rest at a random x between 25 and 59.
        /// </summary>
        private const int FALLING_ROCK_COUNT = 4;
        private const float FALLING_ROCK_START_Y = 33;
        private const float FALLING_ROCK_FIRST_X_OFFSET = -5;
        private const float FALLING_ROCK_MIN_X = 25;
        private const float FALLING_ROCK_MAX_X = 59;

        /// <summary>
        /// Horizontal range for every random head target chosen by Move and by the laser wind-up.
        /// </summary>
        private const float BOSS_HEAD_MIN_X = 39.5f;
        private const float BOSS_HEAD_MAX_X = 51.5f;

        /// <summary>
        /// Top and bottom skull angles passed to the fade-in helpers for each pose. The scream pose
        /// reuses the laser's top value (-52) and the attack's bottom value (60).
        /// </summary>
        private const float SKULL_TOP_ATTACK_ANGLE = -34;
        private const float SKULL_TOP_LASER_ANGLE = -52;
        private const float SKULL_TOP_SCREAM_ANGLE = -52f;

        private const float SKULL_BOT_ATTACK_ANGLE = 60;
        private const float SKULL_BOT_LASER_ANGLE = 105;
        private const float SKULL_BOT_SCREAM_ANGLE = 60f;

        private const float DELAY_BEFORE_BULLET = 0.23f;
        private const float ATTACK_ANIM_FADE_IN_TIME = 0.5f;
        private const float ATTACK_ANIM_FADE_OUT_TIME = 0.7f;

        private const float CHARGE_ANIM_FADE_IN_TIME = 2f;

        private const float DELAY_BEFORE_ENERGY_ORB = 0.1f;
        private const float ENERGY_ORB_FADE_IN_TIME = 1.9f;
        private const float ENERGY_ORB_FADE_OUT_TIME = 0.3f;

        private const float LASER_ANIM_FADE_IN_TIME = 1f;
        private const float LASER_ANIM_FADE_OUT_TIME = 1f;
        private const float LASER_FADE_IN_TIME = 0.3f;
        private const float LASER_PARTICLES_EMITION_TIME = 0.2f;
        private const float LASER_FADE_OUT_TIME = 1.1999999f;

        private const float SCREAM_ANIM_FADE_IN_TIME = 0.75f;
        private const float CANCEL_TIME = 0.5f;

        /// <summary>
        /// Delay for every fruit after the first one of a stage; the first fruit uses
        /// FruitPeriodSteps. fruitCount is zeroed when a stage ends.
        /// </summary>
        private const float OTHER_FRUIT_DELAY = 3f;

        /// <summary>
        /// Also the number of fruit hits the fight takes: each finished hurt sequence adds one to
        /// bossStage, and the fight ends when bossStage reaches bossHp.
        /// </summary>
        private const int NORMAL_BOSS_HP = 3;
        private const int HARDCORE_BOSS_HP = 6;

        /// <summary>
        /// Heights the head flies to before a laser, one picked at random for each laser.
        /// </summary>
        private static readonly float[] LaserYPositions = {4, 11, 25};

        /// <summary>
        /// Rows are indexed by difficulty (0 normal, 1 hardcore) and columns by bossStage. Row
        /// lengths equal NORMAL_BOSS_HP and HARDCORE_BOSS_HP, so these tables must grow with the HP
        /// constants, and reads stay behind bossStage &lt; bossHp.
        /// </summary>
        private static readonly float[][] AttackPeriodSteps = {
            new float[] {2, 1.5f, .5f},
            new float[] {2, 1.75f, 1.5f, 1.25f, 1, .5f}
        };
        private static readonly float[][] FruitPeriodSteps = {
            new float[] {4, 3, 3},
            new float[] {4, 4, 3.5f, 3.5f, 3, 3}
        };
        private static readonly float[][] BulletSizeSteps = {
            new float[] {.75f, 1, 1.5f} ,
            new float[] {.75f, .9f, 1.05f, 1.2f, 1.35f, 1.5f}
        };
        /// <summary>
        /// Bullets fired before the next attack becomes a laser. The 1000 in stage 0 keeps the
        /// first stage to bullets in practice. Hurt_End presets bulletCount to the new stage's
        /// value, so the first attack after a hit is a laser.
        /// </summary>
        private static readonly int[][] BulletsBeforeLaserSteps = {
            new[] {1000, 10, 5} ,
            new[] {1000, 10, 8, 7, 6, 5}
        };
        /// <summary>
        /// Aura tint for each stage, from white to full red. The rock hit writes the next stage's
        /// entry into topAuraColorFade.MinValue.
        /// </summary>
        private static readonly Color[][] AuraColorSteps = {
            new[] {
                PriraviaUtils.Color(255, 255, 255),
                PriraviaUtils.Color(255, 127, 127),
                PriraviaUtils.Color(255, 0, 0)
            },
            new[] {
                PriraviaUtils.Color(255, 255, 255),
                PriraviaUtils.Color(255, 204, 204),
                PriraviaUtils.Color(255, 153, 153),
                PriraviaUtils.Color(255, 102, 102),
                PriraviaUtils.Color(255, 51, 51),
                PriraviaUtils.Color(255, 0, 0)
            }
        };

        /// <summary>
        /// Neck segments driven together: fast variation during charge, laser and scream, placement
        /// in the cutscene, and falling on death.
        /// </summary>
        [SerializeField]
        private List<Boss1Neck> bossNeckParts = new List<Boss1Neck>();

        [SerializeField]
        private List<VegetalDoor> vegetalDoors = new List<VegetalDoor>();
        [SerializeField]
        private SpriteOpacityFade backgroundFade;
        [SerializeField]
        private Animator bossSpawnAnimator;
        [SerializeField]
        private SpriteOpacityFade bossBodyFade;
        [SerializeField]
        private SpriteOpacityFade bossArmFade;
        [SerializeField]
        private SpriteOpacityFade bossHandFade;
        // attack
        [SerializeField]
        private AnimationCurve skullAttackFadeIn;
        [SerializeField]
        private AnimationCurve skullAttackFadeOut;
        // laser
        [SerializeField]
        private AnimationCurve skullLaserFadeIn;
        [SerializeField]
        private AnimationCurve skullLaserFadeOut;
        // cancel
        [SerializeField]
        private AnimationCurve skullCancelFadeOut;
        // aura
        [SerializeField]
        private AnimationCurve auraFadeIn;
        [SerializeField]
        private AnimationCurve auraFadeOut;
        [SerializeField]
        private AnimationCurve auraCancelFadeOut;
        // laser
        [SerializeField]
        private AnimationCurve laserFadeIn;
        [SerializeField]
        private AnimationCurve laserFadeOut;
        [SerializeField]
        private AnimationCurve simpleCurve;

        private MoveTo moveTo;
        /// <summary>
        /// bossSpawning is true from the Spawn trigger in CutsceneScript until the spawn animator's
        /// state exit fires. bossFighting gates the whole FixedUpdate machine, from OnLevelStarted
        /// until the final hit.
        /// </summary>
        private bool bossSpawning, bossFighting;
        /// <summary>
        /// difficulty is 0 or 1 and bossHp is 3 or 6, both fixed in Awake from hardcore mode.
        /// bossStage counts finished hits.
        /// </summary>
        private int difficulty, bossHp, bossStage;
        /// <summary>
        /// bulletCount counts bullets since the last laser. fruitCount counts fruits spawned this
        /// stage and only decides which delay ResetFruitTimer uses.
        /// </summary>
        private int bulletCount, fruitCount;
        private Boss1State state;
        /// <summary>
        /// attackTimer paces attacks from Default and fruitTimer paces fruit spawns. animTimer
        /// covers the short delays inside an attack and the waits in OnBossDefeated.
        /// </summary>
        private Timer attackTimer, fruitTimer, animTimer;
        private InvertableSceneryFader sceneryFader;

        /// <summary>
        /// Added to the player's y in Move. Cached in Awake as the negated local y of
        /// topPositionFade.
        /// </summary>
        private float playerOffsetY;

        public Transform BossHead {
            get { return transform; }
        }

        public Transform BossBody {
            get { return bossBodyFade.transform; }
        }

        /// <summary>
        /// Body, arm and hand fades, used together to hide the body, fade it in and fade it out.
        /// </summary>
        public IEnumerable<SpriteOpacityFade> BossBodyPartFades() {
            yield return bossBodyFade;
            yield return bossArmFade;
            yield return bossHandFade;
        }

        /// <summary>
        /// Creates the timers before any state reads them. Hardcore mode selects both the
        /// step-table row and the HP.
        /// </summary>
        protected sealed override void Do3_Awake() {
            moveTo = GetComponent<MoveTo>();
            moveTo.StopMoving += OnMoveToComplete;

            attackTimer = CreateTimer();
            fruitTimer = CreateTimer();

            animTimer = CreateTimer();

            sceneryFader = SingletonBehaviour<InvertableSceneryFader>.Instance;

            playerOffsetY = -topPositionFade.transform.localPosition.y;
            RegisterGlobalSound("Sfx/Boss1");
            difficulty = Singleton<GameEngine>.Instance.HardcoreMode ? 1 : 0;
            bossHp = Singleton<GameEngine>.Instance.HardcoreMode ? HARDCORE_BOSS_HP : NORMAL_BOSS_HP;
        }

        /// <summary>
        /// While the spawn animation plays, the animator follows Running: it pauses when the game
        /// is not running and resumes when it is.
        /// </summary>
        protected sealed override void Do1_OnRunningUpdate() {
            if (bossSpawning) {
                if (Running) bossSpawnAnimator.Unpause();
                else bossSpawnAnimator.Pause();
            }
        }

        /// <summary>
        /// Runs one step of the fight per fixed update. Each case waits on a timer, fade or move,
        /// starts the next animation and sets the next state. The fruit check after the switch runs
        /// on every step of the fight, whatever the state.
        /// </summary>
        public sealed override void Do1_FixedUpdate() {
            if (bossFighting) {
                switch (state) {
                    case Boss1State.Default:
                        if (attackTimer.IsDone()) {
                            // Fires a laser once enough bullets have gone out for this stage
                            // (normal stage 1 needs 10), otherwise a bullet attack. Only the laser
                            // path resets bulletCount to 0.
                            if (bulletCount >= BulletsBeforeLaserSteps[difficulty][bossStage]) {
                                // The head flies to a random x in the head range and one of the
                                // three laser heights. LaserAttack_OrbFadeIn waits for this move
                                // to end.
                                moveTo.MoveToward(UnityEngine.Random.Range(BOSS_HEAD_MIN_X, BOSS_HEAD_MAX_X), LaserYPositions.RandomElement());
                                SkullAndAuraFadeIn(CHARGE_ANIM_FADE_IN_TIME, simpleCurve, auraFadeIn, SKULL_TOP_ATTACK_ANGLE, SKULL_BOT_ATTACK_ANGLE);
                                SetFastNeckVariation(true);
                                EventManager.Instance.PostEvent("Sfx/Boss1/Laser", gameObject);
                                animTimer.Start(DELAY_BEFORE_ENERGY_ORB);
                                bulletCount = 0;
                                state = Boss1State.LaserAttack_Start;
                            } else {
                                SkullFadeIn(ATTACK_ANIM_FADE_IN_TIME, skullAttackFadeIn, SKULL_TOP_ATTACK_ANGLE, SKULL_BOT_ATTACK_ANGLE);
                                EventManager.Instance.PostEvent("Sfx/Boss1/BulletLaunch", gameObject);
                                animTimer.Start(DELAY_BEFORE_BULLET);
                                state = Boss1State.BulletAttack_Start;
                            }
                        }
                        break;
                    // The bullet appears DELAY_BEFORE_BULLET (0.23 s) after the attack pose
                    // starts. It is sized for the current stage and counts toward the next laser.
                    case Boss1State.BulletAttack_Start:
                        if (animTimer.IsDone()) {
                            var bullet = Layout.CreateGameObject(BOSS1_BULLET_PREFAB).GetComponent<Boss1Bullet>();
                            bullet.transform.position = bulletSpawnLocation.position;
                            bullet.SetSize(BulletSizeSteps[difficulty][bossStage]);
                            bulletCount++;
                            state = Boss1State.BulletAttack_FadeIn;
                        }
                        break;
                    // The bullet attack opens the skull, then closes it, then returns to Default,
                    // which restarts attackTimer.
                    case Boss1State.BulletAttack_FadeIn:
                        if (!IsSkullFading()) {
                            SkullFadeOut(ATTACK_ANIM_FADE_OUT_TIME, skullAttackFadeOut);
                            state = Boss1State.BulletAttack_FadeOut;
                        }
                        break;
                    case Boss1State.BulletAttack_FadeOut:
                        if (!IsSkullFading()) {
                            BackToDefaultState();
                        }
                        break;
                    case Boss1State.LaserAttack_Start:
                        if (animTimer.IsDone()) {
                            EnergyOrbFadeIn(ENERGY_ORB_FADE_IN_TIME);
                            state = Boss1State.LaserAttack_OrbFadeIn;
                        }
                        break;
                    // Both the move started in Default and the charge fade must finish before the
                    // laser pose and the orb fade-out begin.
                    case Boss1State.LaserAttack_OrbFadeIn:
                        if (!moveTo.Moving && !IsSkullFading()) {
                            SkullFadeIn(LASER_ANIM_FADE_IN_TIME, skullLaserFadeIn, SKULL_TOP_LASER_ANGLE, SKULL_BOT_LASER_ANGLE);
                            EnergyOrbFadeOut(ENERGY_ORB_FADE_OUT_TIME);
                            state = Boss1State.LaserAttack_OrbFadeOut;
                        }
                        break;
                    // Once the orb is gone, the laser object is enabled and its particles start.
                    // The scenery then blinks down to 0.7 over 0.75 s; the attack fade-out and
                    // scream fade-in constants are reused as these values.
                    case Boss1State.LaserAttack_OrbFadeOut:
                        if (!laserEnergyOrbOpacityFade.IsFading()) {
                            laserResize.gameObject.SetActive(true);
                            laserParticles.SetEmissionEnabled(true);
                            LaserFadeIn(LASER_FADE_IN_TIME, laserFadeIn);
                            SceneryBlinkOut(ATTACK_ANIM_FADE_OUT_TIME, SCREAM_ANIM_FADE_IN_TIME);
                            SingletonBehaviour<MainCamera>.Instance.Shake(1.5f, 3);
                            state = Boss1State.LaserAttack_LaserFadeIn;
                        }
                        break;
                    // Each laser state is named for what the following state waits on. Here the
                    // end of the laser's fade-in starts its fade-out, and the next state waits on
                    // the skull pose.
                    case Boss1State.LaserAttack_LaserFadeIn:
                        if (!laserResize.IsFading()) {
                            LaserFadeOut(LASER_FADE_OUT_TIME, laserFadeOut);
                            state = Boss1State.LaserAttack_AnimFadeIn;
                        }
                        break;
                    case Boss1State.LaserAttack_AnimFadeIn:
                        if (!IsSkullFading()) {
                            SkullAndAuraFadeOut(LASER_ANIM_FADE_OUT_TIME, skullLaserFadeOut, auraFadeOut);
                            state = Boss1State.LaserAttack_LaserFadeOut;
                        }
                        break;
                    // The laser object is switched off, and its looping sound stopped, only once
                    // its fade-out ends.
                    case Boss1State.LaserAttack_LaserFadeOut:
                        if (!laserResize.IsFading()) {
                            laserResize.gameObject.SetActive(false);
                            EventManager.Instance.PostEvent("Sfx/Boss1/Laser", EventAction.StopSound, gameObject);
                            state = Boss1State.LaserAttack_AnimFadeOut;
                        }
                        break;
                    // Particles and fast neck motion end here, and the head resumes wandering
                    // through Move.
                    case Boss1State.LaserAttack_AnimFadeOut:
                        if (!IsSkullFading()) {
                            SetFastNeckVariation(false);
                            laserParticles.SetEmissionEnabled(false);
                            Move();
                            BackToDefaultState();
                        }
                        break;
                    // Entered from OnTriggerEnter2D after a fruit hit, which also pushes the head
                    // 5 units right. The scream waits until that push ends.
                    case Boss1State.Hurt_Start:
                        if (!moveTo.Moving) {
                            foreach (var s in ListedMainBehaviourModule<Boss1FruitSpore>.Instances) s.FadeOut();
                            EventManager.Instance.PostEvent("Sfx/Boss1/ScreamHit", gameObject);
                            // bossStage equal to bossHp - 1 means this is the final hit, so the
                            // music is cleared.
                            if (bossStage == bossHp - 1) {
                                Singleton<GameEngine>.Instance.CurrentMusic = null;
                            }
                            SkullFadeIn(SCREAM_ANIM_FADE_IN_TIME, skullAttackFadeIn, SKULL_TOP_SCREAM_ANGLE, SKULL_BOT_SCREAM_ANGLE);
                            SetFastNeckVariation(true);
                            SingletonBehaviour<MainCamera>.Instance.Shake(1.5f, 5);
                            state = Boss1State.Hurt_Scream;
                        }
                        break;
                    // After the scream pose, rocks fall, the first aimed near the head. Hurt_Rock
                    // has no case in this switch, so the machine idles there until
                    // OnTriggerEnter2D sees a rock hit.
                    case Boss1State.Hurt_Scream:
                        if (!IsSkullFading()) {
                            for (int i = 0; i < FALLING_ROCK_COUNT; ++i) {
                                var rock = Layout.CreateGameObject(BOSS1_FALLING_ROCK_PREFAB).GetComponent<Boss1FallingRock>();
                                rock.transform.SetGlobalPosition2D(
                                    i == 0 ? transform.position.x + FALLING_ROCK_FIRST_X_OFFSET : UnityEngine.Random.Range(FALLING_ROCK_MIN_X, FALLING_ROCK_MAX_X),
                                    FALLING_ROCK_START_Y);
                                rock.Init();
                            }
                            EventManager.Instance.PostEvent("Sfx/Boss1/RockFall", gameObject);
                            state = Boss1State.Hurt_Rock;
                        }
                        break;
                    // Entered after the rock hit. Reaching stage 1 triggers the spikes. Reaching
                    // bossHp also triggers them, stops the fight and returns before the fruit
                    // check.
                    case Boss1State.Hurt_End:
                        if (!IsSkullFading()) {
                            bossStage++;
                            if (bossStage == 1) {
                                Triggerable.TriggerObjectsWithTags("spikes");
                            } else if (bossStage == bossHp) {
                                bossFighting = false;
                                Triggerable.TriggerObjectsWithTags("spikes");
                                StartCoroutine(OnBossDefeated());
                                return;
                            }
                            Move();
                            // Presetting bulletCount to the threshold makes the next attack a
                            // laser; for example, hardcore stage 2 gives 8, and 8 >= 8. Zeroing
                            // fruitCount makes the next fruit wait the stage's first-fruit period.
                            bulletCount = BulletsBeforeLaserSteps[difficulty][bossStage];
                            fruitCount = 0;
                            ResetFruitTimer();
                            BackToDefaultState();
                        }
                        break;
                }
                // Whenever fruitTimer is done, a fruit spawns parented to a random
                // Boss1FruitSpawnLocation. The timer is restarted through ResetFruitTimer.
                if (fruitTimer.IsDone()) {
                    fruitCount++;
                    var f = Layout.CreateGameObject(BOSS1_FRUIT_PREFAB, ListedBehaviour<Boss1FruitSpawnLocation>.GetRandomInstance().transform);
                    EventManager.Instance.PostEvent("Sfx/Boss1/FruitSpawn", f);
                }
            }
        }

        /// <summary>
        /// Target x is random within the head range; target y follows the player's current height
        /// plus playerOffsetY.
        /// </summary>
        public void Move() {
            moveTo.MoveToward(UnityEngine.Random.Range(BOSS_HEAD_MIN_X, BOSS_HEAD_MAX_X), Player.FirstPlayer().transform.position.y + playerOffsetY);
        }

        /// <summary>
        /// Keeps the head wandering: each time a move ends in a state ordered before
        /// LaserAttack_Start, a new random move starts. Laser states hold position, so the chosen
        /// firing spot is kept.
        /// </summary>
        protected void OnMoveToComplete() {
            if (state < Boss1State.LaserAttack_Start)
                Move();
        }

        /// <summary>
        /// Common exit of every attack: restores the skull variables, restarts attackTimer for the
        /// current stage and sets the state back to Default.
        /// </summary>
        private void BackToDefaultState() {
            RestartSkullVars();
            ResetAttackTimer();
            state = Boss1State.Default;
        }

        private void SetFastNeckVariation(bool fast) {
            foreach (var n in bossNeckParts)
                n.SetFastVariation(fast);
        }

        /// <summary>
        /// The guard keeps bossStage inside the step tables. At bossStage == bossHp the timer is
        /// stopped instead.
        /// </summary>
        private void ResetAttackTimer() {
            if (bossStage < bossHp)
                attackTimer.Start(AttackPeriodSteps[difficulty][bossStage]);
            else attackTimer.Stop();
        }

        /// <summary>
        /// The first fruit of a stage waits its FruitPeriodSteps value (hardcore stage 2 is 3.5 s);
        /// later fruits wait 3 s.
        /// </summary>
        public void ResetFruitTimer() {
            if (bossStage < bossHp)
                fruitTimer.Start(fruitCount > 0 ? OTHER_FRUIT_DELAY : FruitPeriodSteps[difficulty][bossStage]);
            else fruitTimer.Stop();
        }

        /// <summary>
        /// Stops the rock-fall sound after delay, the same length as the camera shake started
        /// alongside it.
        /// </summary>
        private IEnumerator<object> StopRockFallSound(float delay) {
            var timer = CreateTimer(delay);
            yield return timer.WaitFor();
            EventManager.Instance.PostEvent("Sfx/Boss1/RockFall", EventAction.StopSound, gameObject);
        }

        /// <summary>
        /// Only colliders tagged "Player Bullet" matter. A fruit hit cancels any running attack and
        /// starts the hurt sequence. A falling-rock hit counts only while the state is Hurt_Rock.
        /// </summary>
        protected void OnTriggerEnter2D(Collider2D collider) {
            if (collider.CompareTag("Player Bullet")) {
                if (collider.GetComponent<Boss1Fruit>() != null) {
                    // How much is cancelled depends on how far the attack got. Any non-default
                    // state fades the skull out. Laser states also fade the aura, calm the neck
                    // and stop the laser sound, then disable the orb or the beam, depending on
                    // which range the state falls in.
                    if (state != Boss1State.Default) {
                        SkullFadeOut(CANCEL_TIME, skullCancelFadeOut);
                        if (state >= Boss1State.LaserAttack_Start) {
                            AuraFadeOut(CANCEL_TIME, auraCancelFadeOut);
                            SetFastNeckVariation(false);
                            EventManager.Instance.PostEvent("Sfx/Boss1/Laser", EventAction.StopSound, gameObject);
                            if (state >= Boss1State.LaserAttack_OrbFadeIn && state <= Boss1State.LaserAttack_OrbFadeOut) {
                                DisableEnergyOrb();
                            } else if (state >= Boss1State.LaserAttack_LaserFadeIn && state <= Boss1State.LaserAttack_AnimFadeOut) {
                                DisableLaser();
                            }
                        }
                    }
                    state = Boss1State.Hurt_Start;
                    moveTo.MoveToward(transform.position.x + 5, transform.position.y);
                } else if (collider.GetComponent<Boss1FallingRock>() != null && state == Boss1State.Hurt_Rock) {
                    // The aura tint advances to the next stage's colour except on the final hit,
                    // where bossStage + 1 would run past the table.
                    if (bossStage < bossHp - 1) {
                        topAuraColorFade.MinValue = AuraColorSteps[difficulty][bossStage + 1];
                        AuraFadeOut(CANCEL_TIME, auraCancelFadeOut);
                    }
                    SkullFadeOut(CANCEL_TIME, skullCancelFadeOut);
                    SetFastNeckVariation(false);
                    moveTo.MoveToward(transform.position.x + 2, transform.position.y - 10);
                    // The flash and shake grow with the stage: d = 1 + bossStage gives a blink
                    // time of 0.2 * d and a floor of 1 - 0.1 * d. Stage 0 gives 0.2 s down to 0.9;
                    // stage 2 gives 0.6 s down to 0.7, with shake strength 6.
                    var d = 1 + bossStage;
                    var time = LASER_PARTICLES_EMITION_TIME * d;
                    DarkBlinkOut(1f - DELAY_BEFORE_ENERGY_ORB * d, time);
                    SingletonBehaviour<MainCamera>.Instance.Shake(time, 2 * d);
                    this.StartCoroutine(StopRockFallSound(time));
                    state = Boss1State.Hurt_End;
                }
            }
        }

        /// <summary>
        /// Places the cutscene sound emitter at a fixed point in the arena.
        /// </summary>
        public void InitLayout() {
            CutsceneSoundsManager.Instance.transform.SetGlobalPosition2D(21, 14);
        }

        /// <summary>
        /// The intro, played as a sequence of yield instructions. It hides the player, spawns Kora
        /// and places Bou, runs two narrator lines and the layer fades, and flashes the scenery
        /// dark twice. Then it triggers the boss spawn and brings the player back. The scream
        /// handlers are hooked before the Spawn trigger, and the player returns only after the
        /// spawn animation ends.
        /// </summary>
        public IEnumerable<object> CutsceneScript() {
            var dialog = DialogText.Instance;
            var mainCamera = SingletonBehaviour<MainCamera>.Instance;
            var kora = Layout.CreateGameObject("Prefabs/InGame/Kora").GetComponent<Kora>();
            var player = Player.FirstPlayer();
            var bou = Bou.Instance;
            var timer = new PauseTimer(1);
            var faderB = Layout.CreateGameObject("Prefabs/Basic/LayerFader").GetComponent<LayerFader>();
            faderB.SetLayer("Cutscene Fade B");
            var faderC = Layout.CreateGameObject("Prefabs/Basic/LayerFader").GetComponent<LayerFader>();
            faderC.SetLayer("Cutscene Fade C");
            mainCamera.transform.SetGlobalPositionX(player.transform.position.x);
            // The sound listener is detached while the player is inactive and reattached to the
            // player at the end.
            SoundListener.Instance.Detach();
            player.gameObject.SetActive(false);
            kora.SetInvisible();
            kora.GoFloating();
            kora.SetCollisionActive(false);
            kora.SetPosition(mainCamera.GetPosition(0, 0.6f));
            kora.HorizontalVar.ResetVariationAndActivate(false, true);
            kora.VerticalVar.ResetVariationAndActivate(false, true);
            kora.SetLayer("Cutscene Foreground");
            bou.SetInvisible();
            bou.StopMove();
            bou.TurnRight();
            bou.SetPosition((Vector2)player.transform.position + new Vector2(-3, 2.5f));
            bou.SetCutsceneLayerMode(true);
            skullChild.gameObject.SetActive(false);
            foreach (var s in BossBodyPartFades()) s.SetCurrentValueToMin();
            dialog.VerticalVarActive = true;
            
            yield return new WaitForEndOfFrame();
            Portal.Portals[0].HideInstantly();
            // StateEnter plays the scream shake and sound. StateExit clears bossSpawning, which
            // ends the WaitWhile(IsBossSpawning) further down.
            bossSpawnAnimator.GetBehaviour<StandardStateBehaviour>().StateEnter += OnScreamAnimStart;
            bossSpawnAnimator.GetBehaviour<StandardStateBehaviour>().StateExit += OnScreamAnimComplete;
            foreach (var n in bossNeckParts) n.PrepareForCutscene();
            foreach (var vd in vegetalDoors) vd.SetOpen();
            CutsceneScenery.PrepareFadeIn();
            HiddenScenery.PrepareFadeIn();
            yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);
            var skipMessage = Layout.GetSkipMessage();
            skipMessage.transform.SetParent(mainCamera.transform);
            EventManager.Instance.PostEvent("Sfx/Cutscene/KoraFloating", CutsceneSoundsManager.GameObject);

            kora.FadeIn(3);
            yield return timer.WaitFor(1);
            dialog.NaratorSays(
                "Level S 1-D D1",
                new DialogCoords(mainCamera.GetPosition(0.3f, 0.7f), 0.5f, 0, null, null, null, 10),
                new DialogParams(true, null, 2, 1, 1)
            );
            yield return new WaitWhile(kora.IsFading);
            yield return timer.WaitFor(1);
            CutsceneScenery.FadeIn(2);
            kora.MoveTo.MaxSpeed = 5;
            kora.MoveTo.Acceleration = 4;
            kora.MoveTo.SlowDistance = 1;
            kora.MoveTo.SlowDistance = 1;
            kora.MoveTo.MoveToward(player);
            yield return new WaitWhile(kora.MoveTo.IsMoving);
            EventManager.Instance.PostEvent("Sfx/Cutscene/KoraLanding", CutsceneSoundsManager.GameObject);
            
            kora.HorizontalVar.StopVariationAndSetValue(0);
            kora.VerticalVar.StopVariationAndSetValue(0);
            kora.GoIdle();
            bou.FadeIn(2);
            yield return timer.WaitFor(1);
            mainCamera.MoveTo.MoveToward(CameraTarget.Instance.transform.position);
            yield return new WaitWhile(mainCamera.MoveTo.IsMoving);
            Singleton<GameEngine>.Instance.CurrentAmbiance = "Ambiance/World1/Amb4";
            dialog.NaratorSays(
                "Level S 1-D D2",
                new DialogCoords(mainCamera.GetPosition(LASER_PARTICLES_EMITION_TIME, 0), 0.5f, 0, null, null, null, 10),
                new DialogParams(true, null, 2, 1, 1)
            );
            yield return dialog.WaitUntilNextDialog();
            faderB.FadeOutLayer(1.5f);
            yield return new WaitWhile(faderB.IsFading);
            HiddenScenery.FadeIn(2);
            faderC.FadeOutLayer(1.5f);
            yield return new WaitWhile(faderC.IsFading);
            CutsceneScenery.ResetToNormalLayer();
            kora.SetLayer("Actors");
            bou.SetCutsceneLayerMode(false);
            yield return timer.WaitFor(1);
            // Two growing dark flashes, to a scenery value of 0.25 and then 0.5, each waited on,
            // come before the full darkening that goes with the spawn.
            DarkBlinkIn(0.25f, 0.5f);
            mainCamera.Shake(1, 1);
            EventManager.Instance.PostEvent("Sfx/Boss1/DarkFlashA", gameObject);
            yield return new WaitWhile(sceneryFader.IsFading);
            yield return timer.WaitFor(1.5f);
            DarkBlinkIn(0.5f, 0.75f);
            mainCamera.Shake(1, 2);
            EventManager.Instance.PostEvent("Sfx/Boss1/DarkFlashB", gameObject);
            yield return new WaitWhile(sceneryFader.IsFading);
            yield return timer.WaitFor(0.5f);
            // Set before the Spawn trigger, so Do1_OnRunningUpdate starts tying the animator to
            // Running from the first spawn frame.
            bossSpawning = true;
            DarkFadeIn(2);
            mainCamera.Shake(1, 3);
            bossSpawnAnimator.SetTrigger("Spawn");
            EventManager.Instance.PostEvent("Sfx/Boss1/DarkFlashA", gameObject);
            EventManager.Instance.PostEvent("Sfx/Boss1/Spawn", gameObject);
            yield return timer.WaitFor(0.25f);
            foreach (var n in bossNeckParts) n.MoveToPosition();
            foreach (var s in BossBodyPartFades()) s.FadeIn();
            CloseDoors();
            bou.FollowPlayer();
            yield return new WaitWhile(IsBossSpawning);
            skipMessage.FadeOut(0.5f);
            faderB.SetColorToWhite();
            faderB.FadeInLayer(1.5f);
            yield return new WaitWhile(faderB.IsFading);
            // Under the white fade, the spawn animator is swapped for the live skull, the
            // particles are set up and OnRunningUpdate is called once, all before the player
            // returns.
            bossSpawnAnimator.gameObject.SetActive(false);
            skullChild.gameObject.SetActive(true);
            InitParticles();
            OnRunningUpdate();
            DestroyObject(kora.gameObject);
            player.gameObject.SetActive(true);
            SoundListener.Instance.AttachTo(player.transform);
            yield return timer.WaitFor(1);
            // Demo builds go to the demo ending here and skip the final fade back from white.
            if (Singleton<GameEngine>.Instance.IsDemo) {
                Singleton<GameEngine>.Instance.GoToLayout(Singleton<GameEngine>.Instance.layoutDemoEnding);
                yield break;
            }
            faderB.FadeOutLayer(1.5f);
            yield return new WaitWhile(faderB.IsFading);
        }

        /// <summary>
        /// Puts the arena straight into the look the intro ends with: portal hidden, scenery dark
        /// at once rather than faded, spawn animator off and neck variations running.
        /// </summary>
        public IEnumerable<object> OnLayoutRestarted() {
            yield return new WaitForEndOfFrame();
            Portal.Portals[0].HideInstantly();
            SetDark();
            bossSpawnAnimator.gameObject.SetActive(false);
            foreach (var n in bossNeckParts) n.StartVariations();
        }

        /// <summary>
        /// Starts the fight: enables the FixedUpdate machine, starts both timers for the current
        /// stage, begins wandering and swaps the ambiance for music.
        /// </summary>
        public void OnLevelStarted() {
            bossFighting = true;
            ResetAttackTimer();
            ResetFruitTimer();
            Move();
            Singleton<GameEngine>.Instance.CurrentAmbiance = null;
            Singleton<GameEngine>.Instance.CurrentMusic = "Music/World1/Zik3";
        }

        /// <summary>
        /// Death sequence: the aura fades up and the head moves to a fixed point. The necks fall
        /// and the head shakes harder, then the body and aura fade out. The head drops fast to y
        /// -5.3, the spawn animator returns in its Default state, the darkness lifts, and the
        /// portal and doors open.
        /// </summary>
        private IEnumerator<object> OnBossDefeated() {
            topAuraOpacityVar.Active = false;
            topAuraOpacityFade.CustomCurve = simpleCurve;
            topAuraOpacityFade.FadeIn(1);
            SetFastNeckVariation(true);
            moveTo.MoveToward(42.6f, 17);
            yield return new WaitWhile(moveTo.IsMoving);
            foreach (var n in bossNeckParts) n.GoFalling();
            horizontalVar.Active = true;
            // Doubling the magnitude and quartering the period makes the vertical wobble larger
            // and four times as frequent.
            verticalVar.Magnitude *= 2;
            verticalVar.Period /= 4;
            EventManager.Instance.PostEvent("Sfx/Boss1/Death", gameObject);
            yield return animTimer.WaitFor(1);
            foreach (var s in BossBodyPartFades()) s.FadeOut();
            botAngleVar.Active = false;
            botAngleFade.CustomCurve = simpleCurve;
            botAngleFade.MinValue = 0;
            botAngleFade.FadeOut(1);
            topAuraOpacityFade.MinValue = 0;
            topAuraOpacityFade.FadeOut(1);
            yield return animTimer.WaitFor(1.8f);
            verticalVar.StopVariationAndSetValue(0);
            horizontalVar.StopVariationAndSetValue(0);
            moveTo.SlowDistance = 0;
            moveTo.MaxSpeed = 75;
            moveTo.Acceleration = 30;
            moveTo.MoveToward(42.6f, -5.3f);
            yield return new WaitWhile(moveTo.IsMoving);
            EventManager.Instance.PostEvent("Sfx/Boss1/SkullCrash", gameObject);
            skullChild.gameObject.SetActive(false);
            bossSpawnAnimator.gameObject.SetActive(true);
            bossSpawnAnimator.SetTrigger("Default");
            DarkFadeOut(2);
            yield return new WaitWhile(sceneryFader.IsFading);
            Portal.Portals[0].Show();
            OpenDoors();
        }

        private void CloseDoors() {
            foreach (var vd in vegetalDoors) vd.Close();
            EventManager.Instance.PostEvent("Sfx/Boss1/VegetalDoorClose", gameObject);
        }

        private void OpenDoors() {
            foreach (var vd in vegetalDoors) vd.Open();
            EventManager.Instance.PostEvent("Sfx/Boss1/VegetalDoorOpen", gameObject);
        }

        /// <summary>
        /// Scenery and background move in opposite directions: the scenery rises toward maxValue
        /// while the background dips to 1 - maxValue, so 0.25 leaves the background at 0.75.
        /// </summary>
        private void DarkBlinkIn(float maxValue, float fadeTime) {
            sceneryFader.MaxValue = maxValue;
            backgroundFade.MinValue = 1 - maxValue;
            sceneryFader.BlinkIn(fadeTime, 0, fadeTime);
            backgroundFade.BlinkOut(fadeTime, 0, fadeTime);
        }

        /// <summary>
        /// Mirror of DarkBlinkIn: the scenery dips to minValue while the background rises to 1 -
        /// minValue.
        /// </summary>
        private void DarkBlinkOut(float minValue, float fadeTime) {
            sceneryFader.MinValue = minValue;
            backgroundFade.MaxValue = 1 - minValue;
            sceneryFader.BlinkOut(fadeTime, 0, fadeTime);
            backgroundFade.BlinkIn(fadeTime, 0, fadeTime);
        }

        /// <summary>
        /// Changes the scenery only; the background fade is left alone.
        /// </summary>
        private void SceneryBlinkOut(float minValue, float fadeTime) {
            sceneryFader.MinValue = minValue;
            sceneryFader.BlinkOut(fadeTime, 0, fadeTime);
        }

        /// <summary>
        /// Full darkening: scenery to 1, background to 0. DarkFadeOut reverses it.
        /// </summary>
        private void DarkFadeIn(float fadeTime) {
            sceneryFader.MaxValue = 1;
            backgroundFade.MinValue = 0;
            sceneryFader.FadeIn(fadeTime);
            backgroundFade.FadeOut(fadeTime);
        }

        private void DarkFadeOut(float fadeTime) {
            sceneryFader.MinValue = 0;
            backgroundFade.MaxValue = 1;
            sceneryFader.FadeOut(fadeTime);
            backgroundFade.FadeIn(fadeTime);
        }

        /// <summary>
        /// The instant version of the state DarkFadeIn ends in.
        /// </summary>
        private void SetDark() {
            sceneryFader.ResetToMax();
            backgroundFade.SetCurrentValueToMin();
        }

        private void OnScreamAnimStart() {
            SingletonBehaviour<MainCamera>.Instance.Shake(2f, 10);
            EventManager.Instance.PostEvent("Sfx/Boss1/ScreamIntro", gameObject);
        }

        private void OnScreamAnimComplete() {
            bossSpawning = false;
        }

        private bool IsBossSpawning() {
            return bossSpawning;
        }
    }
}
