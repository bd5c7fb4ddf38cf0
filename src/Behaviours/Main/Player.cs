/*
 * Drives one of up to two player characters in a 2D platformer. Each physics step it probes the
 * area around the body with overlap boxes, keeps the results in BooleanMemory flags whose Changed,
 * JustGotTrue and JustGotFalse values drive one-shot reactions, and from them picks speed caps,
 * gravity and the jump response before writing velocity back to the Rigidbody2D. A static array
 * registers each instance under its serialized index, and static entry points send start
 * activation and jump input to it. Input only raises a flag, which the next FixedUpdate consumes
 * and always clears. Trigger callbacks from a child collider handle enemies, moving sticky walls,
 * portals and light or shadow pickups, whose effects are timed fades that cancel each other. Every
 * State change zeroes velocity and recomputes vulnerability.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Fabric;

using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Platforms;
using Priravia.Engine.Tools;
using Priravia.StateMachines;
using Priravia.Timers;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// Awake fetches the Rigidbody2D and both variation components with GetComponent and uses them
    /// without null checks, so these attributes keep them present on the object.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(HorizontalVariation))]
    [RequireComponent(typeof(VerticalVariation))]
    public class Player : MainBehaviourModule
    {
        #region Prefabs

        /// <summary>
        /// Teleport particle prefabs. Awake picks the first for index 0 and the second for any
        /// other index, and PostTeleport spawns the chosen one.
        /// </summary>
        private const string KORA_TELEPORTATION_PARTICLES_PREFAB = "Prefabs/InGame/KoraTeleportationParticles";
        private const string LORA_TELEPORTATION_PARTICLES_PREFAB = "Prefabs/InGame/LoraTeleportationParticles";
        private const string WATER_SPLASH_PARTICLES_PREFAB = "Prefabs/InGame/WaterSplashParticles";

        #endregion

        #region Constants

        /// <summary>
        /// Sizes the static player registry and bounds the inspector range of playerIndex, so valid
        /// indices are 0 and 1.
        /// </summary>
        private const int MAX_PLAYER = 2;

        /// <summary>
        /// The probe sizes below are derived from this. Width is 1.98 * 0.075 = 0.1485, platform
        /// length is 1.98 * 0.9 = 1.782 and sticky length is 1.98 * 0.2 = 0.396.
        /// </summary>
        private const float PLAYER_SIZE = 1.98f;
        private const float COLLIDE_BOX_WIDTH_SCALE = 0.075f;
        private const float PLATFORM_COLLIDE_BOX_LENGHT_SCALE = 0.9f;
        private const float STICKY_COLLIDE_BOX_LENGHT_SCALE = 0.2f;
        /// <summary>
        /// Probe boxes are centred 1.0395 from the body centre, just past the half size of 0.99.
        /// With a half width of 0.07425, a side box spans about 0.965 to 1.114 from the centre, so
        /// it straddles the body edge.
        /// </summary>
        private const float COLLIDE_BOX_OFFSET = 1.0395f;
        private const float COLLIDE_BOX_WIDTH = PLAYER_SIZE * COLLIDE_BOX_WIDTH_SCALE;
        private const float PLATFORM_COLLIDE_BOX_LENGHT = PLAYER_SIZE * PLATFORM_COLLIDE_BOX_LENGHT_SCALE;
        private const float STICKY_COLLIDE_BOX_LENGHT = PLAYER_SIZE * STICKY_COLLIDE_BOX_LENGHT_SCALE;
        /// <summary>
        /// Water probes are 0.198-unit squares placed 0.891 below the centre (inWater) and 0.891
        /// above it (underWater).
        /// </summary>
        private const float WATER_COLLIDE_BOX_OFFSET = PLAYER_SIZE * 0.45f;
        private const float WATER_COLLIDE_BOX_SIZE = PLAYER_SIZE * 0.1f;
        /// <summary>
        /// Normal sprite scale is 1.03125. Dividing and multiplying by 1.5 gives 0.6875 and
        /// 1.546875, used as the thin and thick axes of the jump and landing squash.
        /// </summary>
        private const float PLAYER_SPRITE_NORMAL_SCALE = 8.25f / 8f;
        private const float PLAYER_SPRITE_STRETCH_COEF = 1.5f;

        private const float PLAYER_SPRITE_MIN_SCALE = PLAYER_SPRITE_NORMAL_SCALE / PLAYER_SPRITE_STRETCH_COEF;
        private const float PLAYER_SPRITE_MAX_SCALE = PLAYER_SPRITE_NORMAL_SCALE * PLAYER_SPRITE_STRETCH_COEF;

        /// <summary>
        /// Movement tuning in units per second or units per second squared. Water halves gravity to
        /// 46.875 and lowers speed and acceleration caps.
        /// </summary>
        private const float NORMAL_GRAVITY_FORCE = 93.75f;
        private const float WATER_GRAVITY_FORCE = NORMAL_GRAVITY_FORCE / 2f;
        private const float NORMAL_MAX_SPEED = 20.625f;
        private const float WATER_MAX_SPEED = 15f;
        private const float NORMAL_MOVE_STRENGTH = 93.75f;
        private const float WATER_MOVE_STRENGTH = 68.18f;
        private const float NORMAL_FALL_SPEED = 62.5f;
        /// <summary>
        /// Wall slides start capped at 6.25 and the cap grows by 5 per second up to 31.25, so a
        /// full slide takes (31.25 - 6.25) / 5 = 5 seconds to reach the top cap.
        /// </summary>
        private const float WALL_FALL_SPEED_MIN = 6.25f;
        private const float WALL_FALL_SPEED_MAX = 31.25f;
        private const float WALL_FALL_ACCELERATION = 5f;
        /// <summary>
        /// The water fall cap starts at 46.875 on entry and decays by 5 per second down to 31.25,
        /// taking 3.125 seconds.
        /// </summary>
        private const float WATER_FALL_SPEED_MAX = WALL_FALL_SPEED_MAX * 1.5f;
        private const float WATER_FALL_SPEED_MIN = WALL_FALL_SPEED_MIN * 5f;
        private const float WATER_FALL_SPEED_DECELERATION = 5f;

        /// <summary>
        /// Vertical launch speeds. BLOCKED applies when a ground jump is also wall-jump eligible,
        /// for example in a corner. The water wall jump is 31.25 * 0.8 = 25.
        /// </summary>
        private const float NORMAL_JUMP_STRENGTH = 40.625f;
        private const float BLOCKED_JUMP_STRENGTH = 32.8125f;
        private const float WATER_JUMP_STRENGTH = 26.875f;
        private const float NORMAL_WALL_JUMP_STRENGTH = 37.5f;
        private const float WATER_WALL_JUMP_STRENGTH = WATER_FALL_SPEED_MIN * 0.8f;

        /// <summary>
        /// Timer lengths in seconds. Light and shadow last at least 8 seconds after leaving their
        /// zones, and a co-op light lasts 10.
        /// </summary>
        private const float PLAYER_STRETCH_TIME = 0.1f;
        private const float PLAYER_PORTAL_TIMER = 0.5f;
        private const float PLAYER_DEATH_TIMER = 0.5f;
        private const float PLAYER_LIGHT_TIMER = 8f;
        private const float PLAYER_SHADOW_TIMER = 8f;
        private const float PLAYER_COOP_LIGHT_TIMER = 10f;
        private const float PLAYER_LIGHT_FAST_FADEOUT_TIME = 0.2f;
        private const float REMNANT_IMAGE_TIMEOUT = 0.2f;
        private const float JUMP_LEVEL_TIMEOUT = 0.6f;
        private const float JUMP_LEVEL_FAST_TIMEOUT = 0.4f;

        /// <summary>
        /// Upper bound for JumpLevel, which sets the remnant image lifetime.
        /// </summary>
        private const int MAX_JUMP_LEVEL = 7;

        /// <summary>
        /// The particle offset toward the touched surface (L) and the offset along it (S). The
        /// FixedUpdate code swaps them between ground and wall contact.
        /// </summary>
        private const float MOVE_PARTICLES_L_DIST = 0.5f;
        private const float MOVE_PARTICLES_S_DIST = 0.35f;

        /// <summary>
        /// The Horizontal boxes are thin in x and long in y and probe walls. The Vertical boxes are
        /// wide in x and thin in y and probe ground and roof. The sticky variants are shorter, so
        /// only the middle part of a side detects sticky walls.
        /// </summary>
        private static readonly Vector2 PlaformHorizontalCollideBoxSize = new Vector2(COLLIDE_BOX_WIDTH, PLATFORM_COLLIDE_BOX_LENGHT);
        private static readonly Vector2 PlaformVerticalCollideBoxSize = new Vector2(PLATFORM_COLLIDE_BOX_LENGHT, COLLIDE_BOX_WIDTH);
        private static readonly Vector2 StickyHorizontalCollideBoxSize = new Vector2(COLLIDE_BOX_WIDTH, STICKY_COLLIDE_BOX_LENGHT);
        private static readonly Vector2 StickyVerticalCollideBoxSize = new Vector2(STICKY_COLLIDE_BOX_LENGHT, COLLIDE_BOX_WIDTH);
        private static readonly Vector2 WaterCollideBoxSize = new Vector2(WATER_COLLIDE_BOX_SIZE, WATER_COLLIDE_BOX_SIZE);
        private static readonly Vector2 EnemyCollideBoxSize = new Vector2(PLAYER_SIZE, PLAYER_SIZE);

        /// <summary>
        /// Top and bottom offsets are multiplied by gravityDirection at use, so with flipped
        /// gravity the bottom probe sits above the body.
        /// </summary>
        private static readonly Vector2 BottomOffset = new Vector2(0, -COLLIDE_BOX_OFFSET);
        private static readonly Vector2 TopOffset = new Vector2(0, COLLIDE_BOX_OFFSET);
        private static readonly Vector2 LeftOffset = new Vector2(-COLLIDE_BOX_OFFSET, 0);
        private static readonly Vector2 RightOffset = new Vector2(COLLIDE_BOX_OFFSET, 0);
        private static readonly Vector2 WaterCollideBoxOffset = new Vector2(0f, WATER_COLLIDE_BOX_OFFSET);
        private static readonly Vector3 PlayerSpriteNormalSize = new Vector3(PLAYER_SPRITE_NORMAL_SCALE, PLAYER_SPRITE_NORMAL_SCALE, 1f);
        private static readonly Vector3 PlayerSpriteJumpingSize = new Vector3(PLAYER_SPRITE_MIN_SCALE, PLAYER_SPRITE_MAX_SCALE, 1f);
        private static readonly Vector3 PlayerSpriteLandingSize = new Vector3(PLAYER_SPRITE_MAX_SCALE, PLAYER_SPRITE_MIN_SCALE, 1f);
        private static readonly Vector3 PlayerSpriteNormalPosition = Vector3.zero;
        /// <summary>
        /// Moves the squashed landing sprite down by (1 - 0.6875) / 2 = 0.15625 while its height
        /// shrinks.
        /// </summary>
        private static readonly Vector3 PlayerSpriteLandingPosition = new Vector3(0f, -(1f - PLAYER_SPRITE_MIN_SCALE) / 2f, 0f);
        /// <summary>
        /// Spawn offset of the companion created next to player index 0 in Awake.
        /// </summary>
        private static readonly Vector3 BouStartPosition = new Vector3(3f, 2.5f, 0f);

        /// <summary>
        /// Start colours of the remnant particles: white normally, black while HasShadow is true.
        /// </summary>
        private static readonly Color White75 = new Color(1f, 1f, 1f, 0.8488889f);
        private static readonly Color Black75 = new Color(0f, 0f, 0f, 0.8488889f);

        #endregion

        #region Static attributes and methods

        /// <summary>
        /// Registry filled in Awake at players[Index] and cleared in OnDestroy. A second instance
        /// with the same index overwrites the first.
        /// </summary>
        private static readonly Player[] players = new Player[MAX_PLAYER];

        /// <summary>
        /// Returns null when IsValidIndex rejects the index or the slot holds no player.
        /// </summary>
        public static Player PlayerAt(int index)
        {
            if (players.IsValidIndex(index))
            {
                return players[index];
            }

            return null;
        }

        /// <summary>
        /// Returns slot 0 directly, which is null if no player 0 has registered.
        /// </summary>
        public static Player FirstPlayer()
        {
            return players[0];
        }

        /// <summary>
        /// Sets canStart on every registered player. Until this is called, a player in the Init
        /// state ignores jump presses.
        /// </summary>
        public static void ActivatePlayers()
        {
            foreach (Player player in players)
            {
                if (player != null)
                {
                    player.canStart = true;
                }
            }
        }

        /// <summary>
        /// Out-of-range indices and empty or destroyed slots are ignored. Unity's Object bool
        /// conversion is false for destroyed objects.
        /// </summary>
        public static void OnJumpPressed(int playerIndex)
        {
            if (playerIndex >= 0 && playerIndex < MAX_PLAYER)
            {
                var p = players[playerIndex];
                if (p)
                {
                    p.JumpPressed();
                }
            }
        }

        #endregion

        #region Instance attributes and methods

        /// <summary>
        /// Cached each active physics step. Do1_OnRunningUpdate also stores velocity here during a
        /// pause and writes it back on resume.
        /// </summary>
        private Vector2 position = Vector2.zero;
        private Vector2 velocity = Vector2.zero;

        /// <summary>
        /// Contact flags, written only in the Active branch of FixedUpdate, so their change flags
        /// describe the difference since the last active step.
        /// </summary>
        private readonly BooleanMemory goingUp = new BooleanMemory();
        private readonly BooleanMemory onGround = new BooleanMemory();
        private readonly BooleanMemory onWall = new BooleanMemory();
        private readonly BooleanMemory onRoof = new BooleanMemory();
        private readonly BooleanMemory onStickyGround = new BooleanMemory();
        private readonly BooleanMemory onStickyWall = new BooleanMemory();
        private readonly BooleanMemory onStickyRoof = new BooleanMemory();
        private readonly BooleanMemory inWater = new BooleanMemory();
        private readonly BooleanMemory underWater = new BooleanMemory();

        /// <summary>
        /// Box colliders touched through OnCollisionEnter2D and OnCollisionStay2D since the last
        /// physics step. The set merges the duplicate reports from Enter and Stay, and
        /// CheckForPlatformCrush tests and empties it.
        /// </summary>
        private readonly ISet<BoxCollider2D> collidersToCheck = new HashSet<BoxCollider2D>();

        /// <summary>
        /// Caps and forces for the current environment. gravityDirection multiplies every vertical
        /// probe offset, launch speed and gravity term, so all of them flip together when
        /// GravitySwitch changes it.
        /// </summary>
        private float maxMoveSpeed = NORMAL_MAX_SPEED;
        private float moveStrength = NORMAL_MOVE_STRENGTH;
        private float maxFallSpeed = NORMAL_FALL_SPEED;
        private float gravityForce = NORMAL_GRAVITY_FORCE;
        private float gravityDirection = 1f;

        // Movement properties

        [Range(0, MAX_PLAYER - 1)]
        [SerializeField]
        private int playerIndex;
        
        /// <summary>
        /// Copied from playerIndex in Awake, then used for the registry slot, layer mask, sound
        /// timeline, prefab choice and sound event names (Index + 1).
        /// </summary>
        public int Index { get; private set; }

        [SerializeField]
        private bool goToLeftAtStart;
        /// <summary>
        /// True means facing left. velocity.x accelerates negatively, the sprite flips, and the
        /// wall probe uses LeftOffset.
        /// </summary>
        private bool direction;

        /// <summary>
        /// Portal the player is hovering at or entering. It is cleared when the player jumps out of
        /// the OnPortal state.
        /// </summary>
        public Portal ExitPortal { get; private set; }

        // Inputs

        private bool tryingToJump;
        private float lastJumpTry;
        /// <summary>
        /// jumpingFromGround skips gravity on the step of a ground jump, so the full launch speed
        /// is written. ignoreStickyRoof is set by a roof-release jump and stays true into the next
        /// step, where it makes the speed and fall caps recompute without the roof lock.
        /// </summary>
        private bool jumpingFromGround;
        private bool ignoreStickyRoof;

        // States

        private PlayerState state;
        /// <summary>
        /// Recomputed by UpdateIsVulnerable whenever State or the invincible mode changes. It gates
        /// Die and the crush check.
        /// </summary>
        public bool IsVulnerable { get; private set; }
        /// <summary>
        /// canStart is raised by ActivatePlayers. canStretch is true only while the default
        /// animation state is active, so squash and stretch never overrides other animations.
        /// </summary>
        private bool canStart;
        private bool canStretch;

        /// <summary>
        /// jumpCount only grows and drives achievements. jumpLevel rises with each jump up to 7 and
        /// decays through jumpLevelTimer.
        /// </summary>
        private int jumpCount;
        private int jumpLevel;
        private bool hasLight;
        private bool hasShadow;

        // Platform attributes

        private StickyWall stickyWall;
        /// <summary>
        /// World position of the moving sticky wall at the previous step. The difference to its
        /// current position is the displacement applied to a stuck player.
        /// </summary>
        private Vector2 stickyWallPos;

        /// <summary>
        /// Each player collides only with its own platform layer, chosen by Index in Awake.
        /// </summary>
        private int platformsLayerMask;

        // Timers

        private Timer jumpLevelTimer;
        /// <summary>
        /// Every timer is created in Awake. The last two restart on every step of ground or wall
        /// contact, so they run out JumpAfterPlatformMaxDelay after contact ends and form the
        /// late-jump window.
        /// </summary>
        private Timer spriteStretchTimer;
        private Timer portalTimer;
        private Timer deathTimer;
        private Timer lightTimer;
        private Timer shadowTimer;
        private Timer lightTimelineTimer;
        private Timer shadowTimelineTimer;
        private Timer lastGroundDetectionTimer;
        private Timer lastWallDetectionTimer;

        // Others

        private bool jumpAfterPlaform;
        /// <summary>
        /// Appended to the jump and wall-jump sound event names. UpdateJumpStyle refreshes it from
        /// GameEngine.
        /// </summary>
        private string jumpStyle = string.Empty;

        // Components

        private Rigidbody2D rigidBody;
        private MoveTo moveTo;
        private HorizontalVariation horizontalVar;
        private VerticalVariation verticalVar;

        private Transform spriteTransform;
        private SpriteRenderer spriteRenderer;
        private Animator spriteAnimator;
        private Resize spriteResize;
        private SpriteColorFade spriteColorFade;

        private Transform lightTransform;
        private OpacityVariation lightOpacityVar;
        private SizeVariation lightSizeVar;
        private SpriteOpacityFade lightFade;
        private Resize lightResize;
        private SpriteColorFade lightColorFade;

        private Transform realLightTransform;
        private LightRangeFade realLightFade;

        private Transform realLightColliderTransform;
        private Resize realLightColliderResize;

        private Transform shadowTransform;
        private Resize shadowResize;

        private ParticleSystem moveParticles;
        private ParticleSystem remnantImage;
        private ParticleSystem deathParticles;

        // Teleportation

        private PlayerSoundTimelines soundTimelines;
        /// <summary>
        /// Set in Awake from Index and spawned by PostTeleport.
        /// </summary>
        private string teleportationParticlesPrefab;

        // MainBehaviour methods

        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            // Component init

            rigidBody = base.GetComponent<Rigidbody2D>();
            // MoveTo is not in the RequireComponent list but is used when entering a portal.
            moveTo = base.GetComponent<MoveTo>();
            horizontalVar = base.GetComponent<HorizontalVariation>();
            verticalVar = base.GetComponent<VerticalVariation>();

            // Timer init

            Index = this.playerIndex;

            // Index must be assigned before this line, because the registry slot and the layer
            // mask depend on it.
            players[Index] = this;
            platformsLayerMask = Index == 0 ? LayerMasks.Player1Platforms : LayerMasks.Player2Platforms;
            jumpLevelTimer = CreateTimer(JUMP_LEVEL_TIMEOUT);
            spriteStretchTimer = CreateTimer(PLAYER_STRETCH_TIME);
            portalTimer = CreateTimer(PLAYER_PORTAL_TIMER);
            deathTimer = CreateTimer(PLAYER_DEATH_TIMER);
            lightTimer = CreateTimer(PLAYER_LIGHT_TIMER);
            shadowTimer = CreateTimer(PLAYER_SHADOW_TIMER);
            lightTimelineTimer = CreateTimer(1f);
            shadowTimelineTimer = CreateTimer(1f);
            // Both late-jump windows last CommonResources.JumpAfterPlatformMaxDelay. Whether late
            // jumps are allowed at all is read once from CommonResources into jumpAfterPlaform.
            lastGroundDetectionTimer = CreateTimer(CommonResources.JumpAfterPlatformMaxDelay);
            lastWallDetectionTimer = CreateTimer(CommonResources.JumpAfterPlatformMaxDelay);

            // Misc init

            jumpAfterPlaform = CommonResources.JumpAfterPlatform;

            soundTimelines = GameEngine.Instance.GetPlayerSoundTimeline(Index);

            teleportationParticlesPrefab = Index == 0 ? KORA_TELEPORTATION_PARTICLES_PREFAB : LORA_TELEPORTATION_PARTICLES_PREFAB;

            // Hierarchy init

            var colliderChildTransform = this.GetChildWithTag("PlayerCollider");
            // Triggers are received by the tagged child collider and forwarded here, while solid
            // collisions arrive through OnCollisionEnter2D and OnCollisionStay2D on this object.
            var collisionNotifier = colliderChildTransform.GetComponent<CollisionNotifier>();
            collisionNotifier.TriggerEnter += OnCustomTriggerEnter2D;
            collisionNotifier.TriggerExit += OnCustomTriggerExit2D;

            spriteTransform = this.GetChildWithTag("AnimatedSprite");
            spriteRenderer = spriteTransform.GetComponent<SpriteRenderer>();
            spriteAnimator = spriteTransform.GetComponent<Animator>();
            spriteResize = spriteTransform.GetComponent<Resize>();
            spriteColorFade = spriteTransform.GetComponent<SpriteColorFade>();

            lightTransform = this.GetChildWithTag("LightChild");
            lightSizeVar = lightTransform.GetComponent<SizeVariation>();
            lightOpacityVar = lightTransform.GetComponent<OpacityVariation>();
            lightFade = lightTransform.GetComponent<SpriteOpacityFade>();
            lightResize = lightTransform.GetComponent<Resize>();
            lightColorFade = lightTransform.GetComponent<SpriteColorFade>();
            // The light sprite's fades start and stop its idle opacity and size variations. See
            // OnLightFadeInComplete and the methods that follow it.
            lightFade.FadeInComplete += OnLightFadeInComplete;
            lightResize.FadeInComplete += OnLightExtendComplete;
            lightFade.FadeOutStart += OnLightFadeOutStart;
            lightResize.FadeOutStart += OnLightShrinkStart;

            realLightTransform = this.GetChildWithTag("RealLightChild");
            realLightFade = realLightTransform.GetComponent<LightRangeFade>();

            realLightColliderTransform = this.GetChildWithTag("Player Light");
            realLightColliderResize = realLightColliderTransform.GetComponent<Resize>();
            // HasLight and HasShadow turn false only when these shrink fades finish, so the flags
            // stay true, and keep protecting, during the fade-out.
            realLightColliderResize.FadeOutComplete += OnRealLightColliderShrinkComplete;

            shadowTransform = this.GetChildWithTag("PlayerShadow");
            shadowResize = shadowTransform.GetComponent<Resize>();
            shadowResize.FadeOutComplete += OnShadowShrinkComplete;

            moveParticles = this.GetChildWithTag("MoveParticles").GetComponent<ParticleSystem>();
            remnantImage = this.GetChildWithTag("RemnantImage").GetComponent<ParticleSystem>();
            deathParticles = this.GetChildWithTag("DeathParticles").GetComponent<ParticleSystem>();
            // Remnant emission stays off until JumpLevel becomes positive.
            remnantImage.SetEmissionEnabled(false);

            RegisterParticleSystem(moveParticles);
            RegisterParticleSystem(remnantImage);
            RegisterParticleSystem(deathParticles);

            RegisterSelfSound("Sfx/Players");
            // The setter acts only when the value differs from the default false field, so
            // starting to the right leaves flipX untouched.
            Direction = goToLeftAtStart;

            // Specific code

            if (Index == 0)
            {
                // Start the sound listener to follow the Player position (by default, Kora is Player 1)
                SoundListener.Instance.AttachTo(transform);

                // For now Lora has no Bou
                if (((Level)GameEngine.Instance.CurrentLayout).CanSpawnBou())
                {
                    // Only player index 0 can get the companion, and only when the current Level
                    // allows it. The layout is cast to Level without a check.
                    GameObject bouObject = Layout.CreateGameObject("Prefabs/InGame/Bou", transform.parent);
                    Bou bou = bouObject.GetComponent<Bou>();
                    bou.SetPosition(transform.position + BouStartPosition);
                    bou.FollowPlayer();
                }
            }
            else
            {
                // Player index 1 gets its own physics layers, animator trigger, light and halo
                // colours, death particle colour and remnant material.
                gameObject.layer = (int)Layer.Player2;
                colliderChildTransform.gameObject.layer = (int)Layer.Player2Collider;
                spriteAnimator.SetTrigger("Lora");
                lightTransform.GetComponent<Animator>().SetTrigger("Lora");
                realLightTransform.GetComponent<Light>().color = CommonResources.LoraLightColor;
                realLightColliderTransform.GetChildWithTag("AnimatedSprite").GetComponent<SpriteRenderer>().color = CommonResources.LoraHaloColor;
                deathParticles.SetStartColor(CommonResources.LoraDeathParticlesColor);
                remnantImage.GetComponent<ParticleSystemRenderer>().material = CommonResources.LoraRemnantImageMaterial;
            }

            // These three subscriptions are removed in OnDestroy unless the game is quitting.
            GravitySwitch.GravityChanged += OnGravityChanged;
            GameEngine.Instance.PlayerJumpStyleChanged += UpdateJumpStyle;
            GameEngine.Instance.InvicibleModeChanged += UpdateIsVulnerable;

            // Brings the jump style and vulnerability up to date at once, without waiting for the
            // first change event.
            UpdateJumpStyle();
            UpdateIsVulnerable();
        }

        /// <summary>
        /// Subscribes to the per-character default animation state. Its enter and exit toggle
        /// canStretch, the move and remnant particles, and the light sprite fades.
        /// </summary>
        public sealed override void Do1_OnEnable()
        {
            StandardStateBehaviour stateBehaviour;

            if (Index == 0)
            {
                stateBehaviour = spriteAnimator.GetBehaviour<PlayerStateKoraDefault>();
            }
            else
            {
                stateBehaviour = spriteAnimator.GetBehaviour<PlayerStateLoraDefault>();
            }

            stateBehaviour.StateEnter += OnDefaultAnimationStart;
            stateBehaviour.StateExit += OnDefaultAnimationExit;
        }

        /// <summary>
        /// Light, light collider and shadow start at their minimum values. The light collider and
        /// shadow objects start inactive until HasLight or HasShadow activates them.
        /// </summary>
        public sealed override void Do1_Start()
        {
            lightFade.SetCurrentValueToMin();
            lightResize.SetCurrentValueToMin();

            realLightColliderResize.SetCurrentValueToMin();
            realLightColliderResize.gameObject.SetActive(false);

            shadowResize.SetCurrentValueToMin();
            shadowResize.gameObject.SetActive(false);

            position = transform.position;
            // If player 0 starts with water over its upper water probe, the water snapshot is set
            // here at once.
            if (Index == 0 && Physics2D.OverlapBox(position + WaterCollideBoxOffset, WaterCollideBoxSize, 0f, LayerMasks.Water) != null)
            {
                EventManager.Instance.SetWater(true, 1f / 10f, 5f / 10f);
            }
        }

        /// <summary>
        /// Cleanup is skipped while the application quits. Otherwise it frees the registry slot and
        /// detaches the event handlers, and player 0 also releases the listener and resets the
        /// water mix and player sounds.
        /// </summary>
        protected sealed override void OnDestroy()
        {
            if (!GameEngine.Quitting)
            {
                players[Index] = null;
                GravitySwitch.GravityChanged -= OnGravityChanged;
                GameEngine.Instance.PlayerJumpStyleChanged -= UpdateJumpStyle;
                GameEngine.Instance.InvicibleModeChanged -= UpdateIsVulnerable;

                if (Index == 0)
                {
                    // Destroy the sound listener attached to the Player (will look for a new object to attach to)
                    if (!SoundListener.Destroyed)
                    {
                        SoundListener.Instance.Detach();
                    }

                    if (EventManager.Instance != null)
                    {
                        EventManager.Instance.SetWater(false, 1f / 10f, 5f / 10f);
                        EventManager.Instance.SetP2Water(false, false, 1f / 10f);
                        EventManager.Instance.PostEvent("Sfx/Players", EventAction.StopAll, gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// On pause it stores the body's velocity and stops the body and animations. On resume it
        /// writes the stored velocity back. tryingToJump is cleared on resume so that no press
        /// recorded earlier fires after the pause.
        /// </summary>
        protected sealed override void Do1_OnRunningUpdate()
        {
            if (Running)
            {
                tryingToJump = false;
                rigidBody.velocity = velocity;
                spriteAnimator.Unpause();
                soundTimelines.Unpause();
            }
            else
            {
                velocity = rigidBody.velocity;
                rigidBody.velocity = Vector2.zero;
                spriteAnimator.Pause();
                soundTimelines.Pause();
            }
        }

        /// <summary>
        /// The crush check runs first, on collisions gathered since the previous step, and in every
        /// state. The rest branches on State.
        /// </summary>
        public sealed override void Do1_FixedUpdate()
        {
            CheckForPlatformCrush();
            if (State == PlayerState.Active)
            {
                position = transform.position;
                velocity = rigidBody.velocity;

                // Ground checks

                goingUp.Value = gravityDirection * velocity.y > 0f;
                onGround.Value = Physics2D.OverlapBox(position + gravityDirection * BottomOffset, PlaformVerticalCollideBoxSize, 0f, platformsLayerMask) != null;
                onWall.Value = Physics2D.OverlapBox(position + (Direction ? LeftOffset : RightOffset), PlaformHorizontalCollideBoxSize, 0f, platformsLayerMask) != null;
                onRoof.Value = Physics2D.OverlapBox(position + gravityDirection * TopOffset, PlaformVerticalCollideBoxSize, 0f, platformsLayerMask) != null;
                // inWater probes below the centre. underWater, probed above the centre, is
                // evaluated only while inWater is true and is reset when inWater turns false.
                inWater.Value = Physics2D.OverlapBox(position - WaterCollideBoxOffset, WaterCollideBoxSize, 0f, LayerMasks.Water) != null;

                // Sticky probes run only while the platform probe touches something. When contact
                // ends they are reset once, so their JustGotTrue and Changed flags stay
                // meaningful.
                if (onGround)
                {
                    onStickyGround.Value = Physics2D.OverlapBox(position + gravityDirection * BottomOffset, StickyVerticalCollideBoxSize, 0f, LayerMasks.StickyWalls) != null;
                    lastGroundDetectionTimer.Start();
                }
                else if (onGround.JustGotFalse)
                {
                    onStickyGround.Value = false;
                }

                if (onWall)
                {
                    onStickyWall.Value = Physics2D.OverlapBox(position + (Direction ? LeftOffset : RightOffset), StickyHorizontalCollideBoxSize, 0f, LayerMasks.StickyWalls) != null;
                    lastWallDetectionTimer.Start();
                }
                else if (onWall.JustGotFalse)
                {
                    onStickyWall.Value = false;
                }

                if (onRoof)
                {
                    onStickyRoof.Value = Physics2D.OverlapBox(position + gravityDirection * TopOffset, StickyVerticalCollideBoxSize, 0f, LayerMasks.StickyWalls) != null;
                }
                else if (onRoof.JustGotFalse)
                {
                    onStickyRoof.Value = false;
                }

                if (inWater)
                {
                    underWater.Value = Physics2D.OverlapBox(position + WaterCollideBoxOffset, WaterCollideBoxSize, 0f, LayerMasks.Water) != null;
                }
                else if (inWater.JustGotFalse)
                {
                    underWater.Value = false;
                }

                // Player movement

                bool onAnyPlatform = onStickyGround || onStickyWall || onStickyRoof;
                // onAnyPlatform means touching any sticky surface. justOnAnyPlatform is true on
                // the first step of such contact and triggers the collide sound.
                bool justOnAnyPlatform = onStickyGround.JustGotTrue || onStickyWall.JustGotTrue || onStickyRoof.JustGotTrue;

                // Horizontal caps are recomputed only when a relevant flag changed, or on the step
                // after a roof release. Sticky ground, or a sticky roof not being released, sets
                // both caps to 0, so velocity.x is clamped to 0 below.
                if (onStickyGround.Changed || onStickyRoof.Changed || inWater.Changed || ignoreStickyRoof)
                {
                    if (onStickyGround || (onStickyRoof && !ignoreStickyRoof))
                    {
                        maxMoveSpeed = 0;
                        moveStrength = 0;
                    }
                    else if (inWater)
                    {
                        maxMoveSpeed = WATER_MAX_SPEED;
                        moveStrength = WATER_MOVE_STRENGTH;
                    }
                    else
                    {
                        maxMoveSpeed = NORMAL_MAX_SPEED;
                        moveStrength = NORMAL_MOVE_STRENGTH;
                    }
                }

                // This chain picks the fall-speed cap. It is 0 on first sticky contact, ramps 6.25
                // to 31.25 on walls, and is 46.875 on water entry, dropping to 31.25 at the apex
                // or when leaving a wall and decaying toward 31.25 otherwise. Free fall goes back
                // to 62.5 only on a transition, so a cap left over from a slide lasts until one of
                // these flags changes.
                if (onStickyWall || (onStickyRoof && !ignoreStickyRoof))
                {
                    if (onStickyWall.JustGotTrue || onStickyRoof.JustGotTrue)
                    {
                        maxFallSpeed = 0;
                    }
                }
                else if (onWall)
                {
                    if (onWall.Changed || goingUp.JustGotFalse || onStickyRoof.Changed)
                    {
                        maxFallSpeed = WALL_FALL_SPEED_MIN;
                    }
                    else if (maxFallSpeed < WALL_FALL_SPEED_MAX)
                    {
                        // Example: after 1 second of sliding without a reset, the cap is 6.25 + 5
                        // = 11.25.
                        maxFallSpeed = Mathf.Min(WALL_FALL_SPEED_MAX, maxFallSpeed + WALL_FALL_ACCELERATION * Time.deltaTime);
                    }
                }
                else if (inWater)
                {
                    if (inWater.Changed)
                    {
                        maxFallSpeed = WATER_FALL_SPEED_MAX;
                    }
                    else if (goingUp.JustGotFalse || onWall.JustGotFalse)
                    {
                        maxFallSpeed = WATER_FALL_SPEED_MIN;
                    }
                    else if (maxFallSpeed > WATER_FALL_SPEED_MIN)
                    {
                        maxFallSpeed = Mathf.Max(WATER_FALL_SPEED_MIN, maxFallSpeed - WATER_FALL_SPEED_DECELERATION * Time.deltaTime);
                    }
                }
                else if (inWater.Changed || onWall.Changed || ignoreStickyRoof)
                {
                    maxFallSpeed = NORMAL_FALL_SPEED;
                }

                // Entering or leaving water swaps gravity between 93.75 and 46.875, plays the
                // matching sound and spawns a splash at the lower water probe.
                if (inWater.Changed)
                {
                    if (inWater)
                    {
                        gravityForce = WATER_GRAVITY_FORCE;
                        EventManager.Instance.PostEvent("Sfx/Player/Water/Enter", gameObject);
                    }
                    else
                    {
                        gravityForce = NORMAL_GRAVITY_FORCE;
                        EventManager.Instance.PostEvent("Sfx/Player/Water/Exit", gameObject);
                    }

                    GameObject splashObject = Layout.CreateGameObject(WATER_SPLASH_PARTICLES_PREFAB);
                    splashObject.transform.SetGlobalPosition2D(position - WaterCollideBoxOffset);
                }

                // Player 0 alone drives the underwater snapshot. When player 1 is registered, the
                // two-player water mix is fed from both players' underWater flags.
                if (underWater.Changed)
                {
                    // If Player 1 is under water, there is a World Environment Snapshot
                    if (Index == 0)
                    {
                        EventManager.Instance.SetWater(underWater, 1f / 10f, 5f / 10f);
                    }

                    // If at least Player 2 exists, we compute P1/P2 mix
                    if (players[1] != null)
                    {
                        EventManager.Instance.SetP2Water(players[0].underWater, players[1].underWater, 1f / 10f);
                    }
                }

                // Ends the squash or stretch PLAYER_STRETCH_TIME after Jump or a landing started
                // it.
                if (spriteStretchTimer.IsDone())
                {
                    ResetStretch();
                }

                if (justOnAnyPlatform)
                {
                    EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/StickyWall/Collide", Index + 1), gameObject);
                }

                // Any change in ground, wall or sticky contact stops both slide loops. The landing
                // and wall-contact branches below can restart them on the same step.
                if (onWall.Changed || onGround.Changed || justOnAnyPlatform)
                {
                    EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/Slide", Index + 1), EventAction.StopSound, gameObject);
                    EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/WallSlide", Index + 1), EventAction.StopSound, gameObject);
                }

                // Landing squash and sounds apply only to ground contact without a wall. Sounds
                // are skipped on sticky ground or when a jump is pending on this step.
                if (onGround.JustGotTrue && !onWall)
                {
                    if (canStretch)
                    {
                        spriteTransform.localScale = PlayerSpriteLandingSize;
                        spriteTransform.localPosition = PlayerSpriteLandingPosition;
                        spriteStretchTimer.Start();
                    }

                    if (!onStickyGround && !tryingToJump)
                    {
                        EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/Landing", Index + 1), gameObject);
                        EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/Slide", Index + 1), gameObject);
                    }
                }

                if (onWall.JustGotTrue && !onGround && !onStickyWall && !tryingToJump)
                {
                    EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/Slide", Index + 1), gameObject);
                    EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/WallSlide", Index + 1), gameObject);
                }

                // No particles on sticky surfaces, or when ground and wall contact are equal (both
                // or neither). Otherwise the emitter goes to the contact side, with y flipped by
                // gravity.
                if (onAnyPlatform || onGround.Value == onWall.Value)
                {
                    moveParticles.SetEmissionEnabled(false);
                }
                else
                {
                    if (onGround)
                    {
                        moveParticles.transform.SetLocalPosition2D(Direction ? -MOVE_PARTICLES_S_DIST : MOVE_PARTICLES_S_DIST, -MOVE_PARTICLES_L_DIST * gravityDirection);
                    }
                    else
                    {
                        moveParticles.transform.SetLocalPosition2D(Direction ? -MOVE_PARTICLES_L_DIST : MOVE_PARTICLES_L_DIST, -MOVE_PARTICLES_S_DIST * gravityDirection);
                    }

                    moveParticles.SetEmissionEnabled(true);
                }

                // One-step flags are cleared here. Any ignoreStickyRoof set by a jump below
                // survives until the next step's cap logic reads it.
                ignoreStickyRoof = false;
                jumpingFromGround = false;
                bool canMove = true;

                if (tryingToJump)
                {
                    // A normal jump needs ground contact, or a recent ground contact within the
                    // late-jump window while off the wall. Wall jumps are symmetric. Normal jumps
                    // win. If a wall jump is also possible, the launch speed drops from 40.625 to
                    // 32.8125, and water uses 26.875 either way.
                    bool playerCanDoNormalJump = onGround || (jumpAfterPlaform && !onWall && !lastGroundDetectionTimer.IsDone(false));
                    bool playerCanDoWallJump = onWall || (jumpAfterPlaform && !onGround && !lastWallDetectionTimer.IsDone(false));

                    if (playerCanDoNormalJump)
                    {
                        velocity.y = gravityDirection * (inWater ? WATER_JUMP_STRENGTH : (playerCanDoWallJump ? BLOCKED_JUMP_STRENGTH : NORMAL_JUMP_STRENGTH));
                        jumpingFromGround = true;
                        Jump();
                        EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/Jump/{1}", Index + 1, jumpStyle), gameObject);
                        
                        if (onStickyGround)
                        {
                            EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/StickyWall/Leave", Index + 1), gameObject);
                        }
                    }
                    else if (playerCanDoWallJump)
                    {
                        // A wall jump launches at 37.5, or 25 in water, and reverses Direction, so
                        // horizontal acceleration pushes away from the wall. Gravity still applies
                        // on this step.
                        velocity.y = gravityDirection * (inWater ? WATER_WALL_JUMP_STRENGTH : NORMAL_WALL_JUMP_STRENGTH);
                        Direction = !Direction;
                        Jump();
                        EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/WallJump/{1}", Index + 1, jumpStyle), gameObject);
                        
                        if (onStickyWall)
                        {
                            EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/StickyWall/Leave", Index + 1), gameObject);
                        }
                    }
                    else if (onStickyRoof)
                    {
                        // Releasing a sticky roof gives no launch speed. It only unlocks the roof
                        // caps, and gravity then pulls the player away.
                        ignoreStickyRoof = true;
                        Jump();
                        EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/StickyWall/Leave", Index + 1), gameObject);
                    }
                }

                CheckTimers();

                // While stuck to a moving sticky wall, the body moves by the wall's displacement
                // since the last step, and normal integration is skipped. The sampled position
                // updates every step, so the displacement is always measured over one step.
                if (stickyWall != null)
                {
                    Vector2 currentStickyWallPos = stickyWall.transform.position;

                    if (onAnyPlatform)
                    {
                        canMove = false;
                        rigidBody.MovePosition(position + (currentStickyWallPos - stickyWallPos));
                    }

                    stickyWallPos = currentStickyWallPos;
                }

                // Gravity integration, with the fall clamp measured along gravity, then
                // acceleration toward the facing side clamped to maxMoveSpeed. With a 0.02 s step,
                // normal acceleration adds 1.875 per step and reaches 20.625 after 11 steps.
                if (canMove)
                {
                    if (!jumpingFromGround)
                    {
                        velocity.y -= gravityDirection * gravityForce * Time.deltaTime;
                    }
                    if (velocity.y * gravityDirection < -maxFallSpeed)
                    {
                        velocity.y = -maxFallSpeed * gravityDirection;
                    }

                    velocity.x += moveStrength * Time.deltaTime * (Direction ? -1 : 1);
                    if (Mathf.Abs(velocity.x) > maxMoveSpeed)
                    {
                        velocity.x = maxMoveSpeed * Mathf.Sign(velocity.x);
                    }
                    rigidBody.velocity = velocity;
                }
            }
            else if (State == PlayerState.OnPortal)
            {
                // A jump press while hovering at a portal releases the player. portalTimer starts
                // so that the same trigger cannot capture the player again for
                // PLAYER_PORTAL_TIMER.
                if (tryingToJump)
                {
                    ExitPortal = null;
                    portalTimer.Start();
                    horizontalVar.Active = false;
                    verticalVar.Active = false;
                    State = PlayerState.Active;
                }

                CheckTimers();
            }
            else if (State == PlayerState.Init)
            {
                // The first press after ActivatePlayers starts the level. In co-op, if the other
                // player is still in Init, the achievement coroutine checks again after its wait.
                if (tryingToJump && canStart)
                {
                    State = PlayerState.Active;
                    spriteAnimator.SetTrigger("Transformation");

                    EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/Init", Index + 1), gameObject);
                    ((Level)GameEngine.Instance.CurrentLayout).LevelStarted();
                    if (GameEngine.Instance.Coop && !Achievement.SoAreYouComing.Unlocked && PlayerAt(1 - Index).State == PlayerState.Init)
                    {
                        StartCoroutine(SoAreYouComingAchievement());
                    }
                }
            }
            else if (State == PlayerState.Dead)
            {
                // After PLAYER_DEATH_TIMER the whole layout restarts.
                if (deathTimer.IsDone())
                {
                    GameEngine.Instance.RestartLayout();
                }
            }

            // The jump press is consumed every step, whatever the state, so a press never carries
            // over to a later step.
            tryingToJump = false;
        }

        /// <summary>
        /// Presses while not Running are dropped. Otherwise the flag waits for the next
        /// FixedUpdate.
        /// </summary>
        private void JumpPressed()
        {
            if (Running)
            {
                tryingToJump = true;
            }
        }

        // Class methods

        private void Jump()
        {
            // Shared by ground, wall and roof-release jumps. It counts jumps, raises JumpLevel up
            // to 7 and restarts its 0.6 s decay, stretches the sprite when allowed, detaches from
            // any moving sticky wall and stops the slide sounds.
            ++JumpCount;
            if (JumpCount == 100)
            {
                Achievement.Jump100.Unlock(null);
            }

            if (JumpLevel < MAX_JUMP_LEVEL)
            {
                ++JumpLevel;
            }
            jumpLevelTimer.Start(JUMP_LEVEL_TIMEOUT);
            if (canStretch)
            {
                spriteTransform.localScale = PlayerSpriteJumpingSize;
                spriteStretchTimer.Start();
            }

            if (stickyWall != null)
            {
                stickyWall = null;
            }

            EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/Slide", Index + 1), EventAction.StopSound, gameObject);
            EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/WallSlide", Index + 1), EventAction.StopSound, gameObject);
        }

        /// <summary>
        /// JumpLevel decays one step 0.6 s after the last jump, then one step every 0.4 s until 0.
        /// For example, level 3 falls to 2 at 0.6 s, to 1 at 1.0 s and to 0 at 1.4 s. The light and
        /// shadow timeline timers fire PLAYER_LIGHT_TIMER or PLAYER_SHADOW_TIMER before their
        /// effect timers end.
        /// </summary>
        private void CheckTimers()
        {
            if (jumpLevelTimer.IsDone())
            {
                --JumpLevel;
                if (JumpLevel > 0)
                {
                    jumpLevelTimer.Start(JUMP_LEVEL_FAST_TIMEOUT);
                }
            }

            if (lightTimelineTimer.IsDone())
            {
                soundTimelines.LightTimeline.StartTimeline(gameObject);
            }
            if (lightTimer.IsDone())
            {
                FadeOutLight(false);
            }

            if (shadowTimelineTimer.IsDone())
            {
                soundTimelines.ShadowTimeline.StartTimeline(gameObject);
            }
            if (shadowTimer.IsDone())
            {
                FadeOutShadow(false);
            }
        }

        /// <summary>
        /// Grows the light collider and fades in the real light. HasLight activates the collider
        /// object first.
        /// </summary>
        private void FadeInLight()
        {
            realLightColliderResize.FadeIn();
            realLightFade.FadeIn();
        }

        /// <summary>
        /// Shadow fades its own shape and tints the sprite and the light sprite. The ambient light
        /// follows over the shadow's fade-in time.
        /// </summary>
        private void FadeInShadow()
        {
            shadowResize.FadeIn();
            spriteColorFade.FadeIn();
            lightColorFade.FadeIn();
            AmbientLight.Instance.FadeToShadow(shadowResize.FadeInTime);
        }

        /// <summary>
        /// The fast variant stops the timers and writes 0.2 s into both fade-out times before
        /// fading. The values are assigned here, not reset afterwards.
        /// </summary>
        private void FadeOutLight(bool fast = false)
        {
            if (fast)
            {
                lightTimer.Stop();
                lightTimelineTimer.Stop();
                realLightColliderResize.FadeOutTime = PLAYER_LIGHT_FAST_FADEOUT_TIME;
                realLightFade.FadeOutTime = PLAYER_LIGHT_FAST_FADEOUT_TIME;
            }

            realLightColliderResize.FadeOut();
            realLightFade.FadeOut();
        }

        /// <summary>
        /// Same pattern as FadeOutLight for the shadow, the sprite and light tints, and the ambient
        /// light, which uses the shadow's current fade-out time.
        /// </summary>
        private void FadeOutShadow(bool fast = false)
        {
            if (fast)
            {
                shadowTimer.Stop();
                shadowTimelineTimer.Stop();
                shadowResize.FadeOutTime = PLAYER_LIGHT_FAST_FADEOUT_TIME;
                spriteColorFade.FadeOutTime = PLAYER_LIGHT_FAST_FADEOUT_TIME;
                lightColorFade.FadeOutTime = PLAYER_LIGHT_FAST_FADEOUT_TIME;
            }

            shadowResize.FadeOut();
            spriteColorFade.FadeOut();
            lightColorFade.FadeOut();
            AmbientLight.Instance.FadeToNormal(shadowResize.FadeOutTime);
        }

        /// <summary>
        /// Used on death and on reaching a portal. It stops the jump level decay and both particle
        /// emissions, and fast-fades any active light or shadow.
        /// </summary>
        private void DisableEffects()
        {
            // Jump effects
            jumpLevelTimer.Stop();
            moveParticles.SetEmissionEnabled(false);
            remnantImage.SetEmissionEnabled(false);

            if (HasLight)
            {
                FadeOutLight(true);
            }
            if (HasShadow)
            {
                FadeOutShadow(true);
            }
        }

        /// <summary>
        /// Resets the sprite to its normal scale and position.
        /// </summary>
        private void ResetStretch()
        {
            spriteTransform.localScale = PlayerSpriteNormalSize;
            spriteTransform.localPosition = PlayerSpriteNormalPosition;
        }

        /// <summary>
        /// Invulnerable players ignore the call. Otherwise the player goes Dead, so FixedUpdate
        /// restarts the layout after PLAYER_DEATH_TIMER. Visuals are hidden and death particles and
        /// sound play. In a Level, achievements check for a death within 1 s of loading and for
        /// both co-op players being dead.
        /// </summary>
        public void Die()
        {
            if (IsVulnerable)
            {
                State = PlayerState.Dead;
                DisableEffects();
                deathTimer.Start();
                deathParticles.Play();
                spriteTransform.gameObject.SetActive(false);
                lightTransform.gameObject.SetActive(false);
                realLightTransform.gameObject.SetActive(false);
                EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/Death", Index + 1), gameObject);
                EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/Slide", Index + 1), EventAction.StopSound, gameObject);
                EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/WallSlide", Index + 1), EventAction.StopSound, gameObject);

                Layout currentLayout = GameEngine.Instance.CurrentLayout;
                if (currentLayout is Level)
                {
                    Level currentLevel = (Level)currentLayout;
                    currentLevel.OnPlayerDeath();

                    if (currentLevel.LoadTimer.TimeSinceStarted < 1f)
                    {
                        Achievement.TakeABreathe.Unlock(null);
                    }

                    if (currentLevel.Coop && PlayerAt(1 - Index).State == PlayerState.Dead)
                    {
                        Achievement.TeamSpirit.Unlock(null);
                    }
                }
            }
        }

        /// <summary>
        /// The player dies unless one of two cases holds: light is active and the tag matches the
        /// pattern given to MatchTags, or shadow is active and the tag is not Enemy Spike.
        /// </summary>
        private void CollideWithEnemy(Collider2D collider)
        {
            if ((!HasLight || !collider.tag.MatchTags("Enemy Slime|Fly")) && (!HasShadow || collider.CompareTag("Enemy Spike")))
            {
                Die();
            }
        }

        /// <summary>
        /// Only the first matching branch runs. Enemy tags are checked first, then moving sticky
        /// walls, portals, light and shadow zones, and lastly Plantorch Light, which is fatal only
        /// while shadowed.
        /// </summary>
        protected void OnCustomTriggerEnter2D(Collider2D collider)
        {
            if (collider.tag.MatchTags("Enemy"))
            {
                CollideWithEnemy(collider);
            }
            else if (collider.CompareTag("StickyWall"))
            {
                var stickyWall = collider.GetComponent<StickyWall>();
                if (stickyWall.CanMove)
                {
                    this.stickyWall = stickyWall;
                    stickyWallPos = stickyWall.transform.position;
                }
            }
            else if (collider.CompareTag("Portal"))
            {
                Portal entryPortal = collider.GetComponent<Portal>();
                if (entryPortal.Open && State == PlayerState.Active)
                {
                    // Portal entry needs an open portal, the Active state, and portalTimer either
                    // not running or done.
                    if (!portalTimer.Running || portalTimer.IsDone())
                    {
                        ExitPortal = entryPortal;

                        bool allPlayersComplete = true;
                        ResetStretch();
                        EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/Slide", Index + 1), EventAction.StopSound, gameObject);
                        EventManager.Instance.PostEvent(string.Format("Sfx/Player{0}/WallSlide", Index + 1), EventAction.StopSound, gameObject);

                        // In co-op, entry completes only when every other registered player is
                        // already hovering at this same portal. Otherwise this player starts
                        // hovering and waits.
                        if (GameEngine.Instance.Coop)
                        {
                            foreach (Player player in players)
                            {
                                if (player != null && player.Index != Index)
                                {
                                    if (player.State != PlayerState.OnPortal || player.ExitPortal != ExitPortal)
                                    {
                                        allPlayersComplete = false;
                                        break;
                                    }
                                }
                            }
                        }

                        if (allPlayersComplete)
                        {
                            ((Level)GameEngine.Instance.CurrentLayout).PortalReached();
                            // Every registered player, including ones already hovering, is sent to
                            // this player's ExitPortal via MoveTo, and OnMoveToPortalComplete
                            // continues the sequence.
                            foreach (Player player in players)
                            {
                                if (player != null)
                                {
                                    player.horizontalVar.Active = false;
                                    player.verticalVar.Active = false;
                                    player.State = PlayerState.EnteringPortal;
                                    player.moveTo.StopMoving += player.OnMoveToPortalComplete;
                                    player.moveTo.Follow(ExitPortal);

                                    if (player.JumpCount == 0)
                                    {
                                        Achievement.Minimalist.Unlock(null);
                                    }
                                }
                            }
                        }
                        else
                        {
                            State = PlayerState.OnPortal;

                            Vector2 playerPos = transform.position;
                            Vector2 portalPos = entryPortal.transform.position;
                            // Hover phase comes from the player's angle around the portal, as a
                            // fraction of a turn. A player directly above gets horizontal cycle 0
                            // and vertical cycle 0.25. The player is then pulled 30% of the way
                            // toward the portal centre.
                            float variationCycleOffset = (Vector2.SignedAngle(playerPos - portalPos, Vector2.up)).NormalizedAngle() / 360f;
                            horizontalVar.Cycle = variationCycleOffset;
                            verticalVar.Cycle = variationCycleOffset + 0.25f;
                            transform.SetGlobalPosition2D(Vector2.Lerp(playerPos, portalPos, 0.3f));
                            horizontalVar.ResetVariationAndActivate(false, true);
                            verticalVar.ResetVariationAndActivate(false, true);
                        }
                    }
                }
            }
            else if (collider.CompareTag("LightImpregnation"))
            {
                // Entering a zone sets the flag. The countdown starts on leaving it, in
                // OnCustomTriggerExit2D.
                HasLight = true;
            }
            else if (collider.CompareTag("ShadowImpregnation"))
            {
                HasShadow = true;
            }
            else if ((collider.CompareTag("Plantorch Light")) && HasShadow)
            {
                Die();
            }
        }

        protected void OnCustomTriggerExit2D(Collider2D collider)
        {
            var obj = collider.gameObject;

            if (obj.CompareTag("LightImpregnation"))
            {
                // Light lasts 10 s in co-op and 8 s otherwise. StartLightTimer never uses less
                // than 8.
                StartLightTimer(GameEngine.Instance.Coop ? PLAYER_COOP_LIGHT_TIMER : PLAYER_LIGHT_TIMER);
            }
            else if (obj.CompareTag("ShadowImpregnation"))
            {
                StartShadowTimer(PLAYER_SHADOW_TIMER);
            }
        }

        /// <summary>
        /// Solid contacts are only collected here. The crush check runs at the start of the next
        /// FixedUpdate.
        /// </summary>
        protected void OnCollisionEnter2D(Collision2D collision)
        {
            AddColliderToCheck(collision.collider);
        }

        protected void OnCollisionStay2D(Collision2D collision)
        {
            AddColliderToCheck(collision.collider);
        }

        /// <summary>
        /// Only box colliders are collected, and only while the player is vulnerable.
        /// </summary>
        private void AddColliderToCheck(Collider2D collider)
        {
            if (IsVulnerable && collider is BoxCollider2D)
            {
                collidersToCheck.Add((BoxCollider2D)collider);
            }
        }

        /// <summary>
        /// Any active collected box whose transform ContainsObject reports this player kills it.
        /// The set is cleared only while vulnerable.
        /// </summary>
        private void CheckForPlatformCrush()
        {
            if (IsVulnerable)
            {
                foreach (var collider in collidersToCheck)
                {
                    if (collider.gameObject.activeInHierarchy && collider.transform.ContainsObject(this))
                    {
                        Die();
                    }
                }
                collidersToCheck.Clear();
            }
        }

        /// <summary>
        /// Clamps the duration to at least 8 s. The sound timeline timer fires duration - 8 s in,
        /// which is 2 s for the co-op 10 s, leaving the last 8 s for the timeline before the
        /// fade-out.
        /// </summary>
        private void StartLightTimer(float duration)
        {
            if (duration < PLAYER_LIGHT_TIMER)
            {
                duration = PLAYER_LIGHT_TIMER;
            }

            lightTimer.Start(duration);
            lightTimelineTimer.Start(duration - PLAYER_LIGHT_TIMER);
        }

        /// <summary>
        /// Same scheme as StartLightTimer for the shadow.
        /// </summary>
        private void StartShadowTimer(float duration)
        {
            if (duration < PLAYER_SHADOW_TIMER)
            {
                duration = PLAYER_SHADOW_TIMER;
            }

            shadowTimer.Start(duration);
            shadowTimelineTimer.Start(duration - PLAYER_SHADOW_TIMER);
        }

        // FadeAnimation related events

        private void OnGravityChanged()
        {
            // GravitySwitch supplies the sign used to flip every vertical probe and force.
            gravityDirection = GravitySwitch.GravityDirection;
        }

        /// <summary>
        /// Ends HasLight only after the collider has fully shrunk.
        /// </summary>
        private void OnRealLightColliderShrinkComplete()
        {
            HasLight = false;
        }

        private void OnShadowShrinkComplete()
        {
            HasShadow = false;
        }

        /// <summary>
        /// Squash and stretch, move and remnant particles, and the light sprite are tied to the
        /// default animation state being active.
        /// </summary>
        private void OnDefaultAnimationStart()
        {
            canStretch = true;
            moveParticles.Play();
            remnantImage.Play();
            lightFade.FadeIn();
            lightResize.FadeIn();
        }

        private void OnDefaultAnimationExit()
        {
            canStretch = false;
            moveParticles.Stop();
            remnantImage.Stop();
            lightFade.FadeOut();
            lightResize.FadeOut();
        }

        private void OnLightFadeInComplete()
        {
            // The opacity variation starts once the light sprite is fully visible and stops in
            // OnLightFadeOutStart.
            lightOpacityVar.ResetVariationAndActivate(false, true);
        }

        private void OnLightExtendComplete()
        {
            lightSizeVar.ResetVariationAndActivate(false, true);
        }

        private void OnLightFadeOutStart()
        {
            lightOpacityVar.StopVariation();
        }

        private void OnLightShrinkStart()
        {
            lightSizeVar.StopVariation();
        }

        // Portal Event

        private void OnMoveToPortalComplete()
        {
            // The handler unsubscribes itself so that later MoveTo stops do not repeat the
            // sequence. The player is then parented to the portal at its centre and shrinks, which
            // leads to OnShrinkComplete.
            moveTo.StopMoving -= OnMoveToPortalComplete;
            DisableEffects();

            lightOpacityVar.Active = false;
            lightSizeVar.Active = false;

            transform.SetParent(ExitPortal.transform);
            transform.localPosition = Vector3.zero;
            spriteResize.FadeOutComplete += OnShrinkComplete;
            lightResize.FadeOut();
            spriteResize.FadeOut();

            if (Index == 0)
            {
                EventManager.Instance.PostEvent("Sfx/Portal/Enter", gameObject);
            }
        }

        /// <summary>
        /// Marks the level complete for this player and hides its visuals. Outside co-op with the
        /// companion alive, the companion is sent to the portal. Otherwise player 0 shrinks the
        /// portal.
        /// </summary>
        private void OnShrinkComplete()
        {
            spriteResize.FadeOutComplete -= OnShrinkComplete;
            State = PlayerState.LevelComplete;
            spriteTransform.gameObject.SetActive(false);
            lightTransform.gameObject.SetActive(false);
            realLightTransform.gameObject.SetActive(false);

            if (!GameEngine.Instance.Coop && !SingletonMainBehaviourModule<Bou>.Destroyed)
            {
                SingletonMainBehaviourModule<Bou>.Instance.GoToPortal(ExitPortal);
            }
            else if (Index == 0)
            {
                ExitPortal.Shrink();
            }
        }

        // Teleportation

        protected sealed override void PostTeleport()
        {
            // Spawns this character's teleport particles at the arrival position.
            GameObject particle = Layout.CreateGameObject(teleportationParticlesPrefab);
            particle.transform.position = transform.position;
            Achievement.TheCakeIsALie.Unlock(null);
        }

        // Public methods to make interactions with other entities

        public bool IsOnGround()
        {
            return onGround.Value;
        }

        /// <summary>
        /// Removes the light at once, with no fade. HasLight's setter then stops the timers and
        /// sound.
        /// </summary>
        public void InterruptLight()
        {
            if (HasLight)
            {
                realLightColliderResize.StopFade(true);
                realLightColliderResize.SetCurrentValueToMin();
                realLightFade.StopFade(true);
                realLightFade.SetCurrentValueToMin();

                HasLight = false;
            }
        }

        /// <summary>
        /// Immediate counterpart of FadeOutShadow, with the ambient light switched back at once.
        /// </summary>
        public void InterruptShadow()
        {
            if (HasShadow)
            {
                shadowResize.StopFade(true);
                shadowResize.SetCurrentValueToMin();
                spriteColorFade.StopFade(true);
                spriteColorFade.SetCurrentValueToMin();
                lightColorFade.StopFade(true);
                lightColorFade.SetCurrentValueToMin();
                AmbientLight.Instance.FadeToNormal(0f);

                HasShadow = false;
            }
        }

        /// <summary>
        /// Returns to Init, which the State setter turns into zeroed velocity, and restores the
        /// idle animation and sprite scale. Already-Init players are left untouched.
        /// </summary>
        public void ResetState()
        {
            if (State != PlayerState.Init)
            {
                State = PlayerState.Init;
                spriteAnimator.SetTrigger("Idle");
                ResetStretch();
            }
        }

        /// <summary>
        /// After the wait, the achievement unlocks only if the other player is still in Init.
        /// </summary>
        private IEnumerator<object> SoAreYouComingAchievement()
        {
            yield return new PauseTimer(1f).WaitFor(20);
            if (PlayerAt(1 - Index).State == PlayerState.Init)
            {
                Achievement.SoAreYouComing.Unlock(null);
            }
        }

        // Properties

        public bool Direction
        {
            get
            {
                return direction;
            }
            // The wall probe side follows Direction, and every turn, including the one a wall jump
            // makes, resets the late wall-jump timer.
            set
            {
                if (direction != value)
                {
                    direction = value;
                    spriteRenderer.flipX = value;
                    lastWallDetectionTimer.Reset(true);
                }
            }
        }

        /// <summary>
        /// Every transition zeroes the stored and body velocity and recomputes IsVulnerable.
        /// Setting the same state again does nothing.
        /// </summary>
        public PlayerState State
        {
            get
            {
                return state;
            }
            private set
            {
                if (state != value)
                {
                    state = value;
                    velocity = Vector2.zero;
                    rigidBody.velocity = velocity;
                    UpdateIsVulnerable();
                }
            }
        }

        public int JumpCount
        {
            get
            {
                return jumpCount;
            }
            private set
            {
                if (jumpCount != value)
                {
                    jumpCount = value;
                }
            }
        }

        /// <summary>
        /// The remnant lifetime scales with the level. Level 7 gives 0.2 s and level 1 gives about
        /// 0.029 s, and 0 turns emission off.
        /// </summary>
        public int JumpLevel
        {
            get
            {
                return jumpLevel;
            }
            private set
            {
                if (jumpLevel != value)
                {
                    jumpLevel = value;
                    if (value == 0)
                    {
                        remnantImage.SetEmissionEnabled(false);
                    }
                    else
                    {
                        remnantImage.SetEmissionEnabled(true);
                        remnantImage.SetStartLifeTime(REMNANT_IMAGE_TIMEOUT * (jumpLevel / (float)MAX_JUMP_LEVEL));
                    }
                }
            }
        }

        /// <summary>
        /// Gaining light cancels any shadow and activates the collider. Losing it stops the timers
        /// and sound. Setting it true again while lit stops the countdown, so it restarts on
        /// leaving the zone, and fades back in if the collider is still mid-fade.
        /// </summary>
        public bool HasLight
        {
            get
            {
                return hasLight;
            }
            private set
            {
                if (hasLight != value)
                {
                    hasLight = value;
                    realLightColliderResize.gameObject.SetActive(hasLight);

                    if (hasLight)
                    {
                        InterruptShadow();
                        FadeInLight();
                        soundTimelines.LightTimeline.PlaySound(gameObject);
                    }
                    else
                    {
                        lightTimer.Stop();
                        lightTimelineTimer.Stop();
                        soundTimelines.LightTimeline.StopSound(gameObject);
                    }
                }
                else if (value)
                {
                    lightTimer.Stop();
                    lightTimelineTimer.Stop();
                    soundTimelines.LightTimeline.StopTimeline(gameObject);

                    if (realLightColliderResize.IsFading())
                    {
                        FadeInLight();
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of HasLight. Gaining shadow cancels light, and the remnant colour follows the
        /// flag.
        /// </summary>
        public bool HasShadow
        {
            get
            {
                return hasShadow;
            }

            private set
            {
                if (hasShadow != value)
                {
                    hasShadow = value;
                    shadowResize.gameObject.SetActive(hasShadow);
                    remnantImage.SetStartColor(hasShadow ? Black75 : White75);

                    if (hasShadow)
                    {
                        InterruptLight();
                        FadeInShadow();
                        soundTimelines.ShadowTimeline.PlaySound(gameObject);
                    }
                    else
                    {
                        shadowTimer.Stop();
                        shadowTimelineTimer.Stop();
                        soundTimelines.ShadowTimeline.StopSound(gameObject);

                        // Death when the player enters in contact with an enemy after the Shadow has been destroyed
                        Collider2D[] results = new Collider2D[5];
                        // When the shadow ends, up to 5 overlapping enemy colliders around the
                        // last cached position go through the normal enemy rule, so contact made
                        // while shadowed can now be fatal.
                        int objectsCount = Physics2D.OverlapBox(position, EnemyCollideBoxSize, 0f, LayerMasks.EnemiesContactFilter, results);
                        for (int i = 0; i < objectsCount; i++)
                        {
                            Collider2D result = results[i];
                            if (result != null && result.tag.MatchTags("Enemy"))
                            {
                                CollideWithEnemy(result);
                            }
                        }
                    }
                }
                else if (value)
                {
                    shadowTimer.Stop();
                    shadowTimelineTimer.Stop();
                    soundTimelines.ShadowTimeline.StopTimeline(gameObject);

                    if (shadowResize.IsFading())
                    {
                        FadeInShadow();
                    }
                }
            }
        }

        private void UpdateJumpStyle()
        {
            jumpStyle = GameEngine.Instance.CurrentPlayerJumpStyle;
        }

        private void UpdateIsVulnerable()
        {
            // Vulnerable only in states ordered before Dying and only while the global invincible
            // mode is off.
            IsVulnerable = state < PlayerState.Dying && !GameEngine.Instance.InvicibleMode;
        }

        #endregion
    }
}
