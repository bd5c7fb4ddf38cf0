/*
 * Boots the game and runs every layout change. Awake's first stage spawns persistent helper
 * objects, picks the platform, registers the menu layouts and builds the solo and co-op story
 * graphs. The second stage adds the audio objects and starts controls, options, progress and
 * speedrun data; it waits until a layout other than loading is current, and InitLayout retries it
 * on each scene load. A change covers the screen with the fader, ends the old layout, loads the
 * next layout's scene, then initializes and reveals it on sceneLoaded. Properties such as Pause,
 * HardcoreMode and CurrentMusic push their changes to EventManager, to the stories or to event
 * listeners.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

using System.Collections.Generic;

using Fabric;

using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Fading;
using Priravia.Engine.Control;
using Priravia.Engine.Platforms;
using Priravia.Engine.Options;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;

using SteamPlatform = Priravia.Engine.Platforms.SteamPlatform;

namespace Priravia.Engine.Core {

    /// <summary>
    /// Holds engine-wide state and derives from Singleton&lt;GameEngine&gt;. Unity drives it
    /// through OnEnable, Awake, Start, Update, FixedUpdate, focus and quit callbacks, and the
    /// layout methods below hand control from one scene to the next.
    /// </summary>
    public class GameEngine : Singleton<GameEngine> {

        /// <summary>
        /// Folder prefixes that the prefab path constants below are built from; the sprite folder
        /// prefixes are public and are not used inside this class.
        /// </summary>
        public const string BASIC_PREFABS_DIR = "Prefabs/Basic/";
        public const string INGAME_PREFABS_DIR = "Prefabs/InGame/";

        public const string BUTTON_SPRITE_DIR = "Images/UI/Buttons/";
        public const string ICON_SPRITE_DIR = "Images/UI/Icons/";
        public const string IMAGE_SPRITE_DIR = "Images/UI/Images/";

        /// <summary>
        /// Application identifiers returned by SteamAppId: the demo value when IsDemo is set, the
        /// full value otherwise.
        /// </summary>
        private const uint PRIRAVIA_STEAM_FULL_ID = 574590;
        private const uint PRIRAVIA_STEAM_DEMO_ID = 589800;

        /// <summary>
        /// Prefab paths spawned through Layout.CreateGameObject and kept across scene loads with
        /// DontDestroyOnLoad. All of them except FABRIC_PREFAB are created in InitEngine1;
        /// FABRIC_PREFAB is created later, in InitEngine2.
        /// </summary>
        private const string LAYOUT_FADER_PREFAB = BASIC_PREFABS_DIR + "LayoutFader";
        private const string SOUND_LISTENER_PREFAB = BASIC_PREFABS_DIR + "SoundListener";
        private const string LAYOUT_SOUNDS_MANAGER_PREFAB = BASIC_PREFABS_DIR + "LayoutSoundsManager";
        private const string EVENT_SYSTEM_PREFAB = BASIC_PREFABS_DIR + "EventSystem";
        private const string FABRIC_PREFAB = BASIC_PREFABS_DIR + "Fabric";
        private const string IN_CONTROL_PREFAB = BASIC_PREFABS_DIR + "InControl";
        private const string HIDDEN_BLOCKS_FADER_PREFAB = BASIC_PREFABS_DIR + "HiddenBlocksFader";
        private const string INVERTABLE_SCENERY_FADER_PREFAB = BASIC_PREFABS_DIR + "InvertableSceneryFader";
        private const string MOVING_OBJECTS_MANAGER_PREFAB = BASIC_PREFABS_DIR + "MovingObjectsManager";
        private const string COMMON_RESOURCES_PREFAB = BASIC_PREFABS_DIR + "CommonResources";

        /// <summary>
        /// Spawned only by InitPreview, which runs only in the editor. It shows the state of the
        /// demo, platform, preview, reload and invincibility toggles.
        /// </summary>
        private const string PREVIEW_ICONS_PREFAB = BASIC_PREFABS_DIR + "PreviewIcons";

        public const string TEST_OBJECT_PREFAB = BASIC_PREFABS_DIR + "TestObject";
        public const string TEST_MARKER_PREFAB = BASIC_PREFABS_DIR + "TestMarker";

        public const string BOU_PREFAB = INGAME_PREFABS_DIR + "Bou";

        /// <summary>
        /// Initial capacity for the LevelNameArray list, plus one slot for DEFAULT; the list still
        /// grows if more names are added, so this is not a limit.
        /// </summary>
        public const int THEORIC_LEVEL_COUNT = 330;

        /// <summary>
        /// Snapshot restored with zero transition time in OnApplicationQuit.
        /// </summary>
        public const string DEFAULT_SNAPSHOT = "Menu";

        /// <summary>
        /// DEFAULT is always the first entry of LevelNameArray; ACTIVE and LOCKED are the parameter
        /// names passed to SetBool on the preview icons.
        /// </summary>
        public const string DEFAULT = "Default";
        public const string ACTIVE = "Active";
        public const string LOCKED = "Locked";

        /// <summary>
        /// Fade durations for a normal layout change and a restart; GoToLayout and RestartLayout
        /// write the same values, 1 and 0.5, into layoutFadeTime.
        /// </summary>
        public const float LAYOUT_NORMAL_FADE_TIME = 1f;
        public const float LAYOUT_RESTART_FADE_TIME = 0.5f;

        // Layouts

        public readonly MenuLayout layoutLoading = new Priravia.Layouts.Menus.Loading();
        /// <summary>
        /// Menu layouts are created with the engine and registered by InitMenuLayouts under their
        /// LayoutName, which is also the scene name loaded for them. The two level-selection
        /// layouts differ only by the string passed in; the M one is chosen when Coop is set.
        /// </summary>
        public readonly MenuLayout layoutDrabenorStudio = new Priravia.Layouts.Menus.DrabenorStudio();
        public readonly MenuLayout layoutPublisher = new Priravia.Layouts.Menus.Publisher();
        public readonly MenuLayout layoutFabricLogo = new Priravia.Layouts.Menus.FabricLogo();
        public readonly MenuLayout layoutNotes = new Priravia.Layouts.Menus.Notes();
        public readonly MenuLayout layoutMainMenu = new Priravia.Layouts.Menus.MainMenu();
        public readonly MenuLayout layoutBonus = new Priravia.Layouts.Menus.Bonus();
        public readonly MenuLayout layoutCredits = new Priravia.Layouts.Menus.Credits();
        public readonly MenuLayout layoutStorySelection = new Priravia.Layouts.Menus.StorySelection();
        public readonly MenuLayout layoutCoopControlsSelection = new Priravia.Layouts.Menus.CoopControlsSelection();
        public readonly MenuLayout layoutLevelSelectionS = new Priravia.Layouts.Menus.LevelSelection("S");
        public readonly MenuLayout layoutLevelSelectionM = new Priravia.Layouts.Menus.LevelSelection("M");
        public readonly MenuLayout layoutDemoEnding = new Priravia.Layouts.Menus.DemoEnding();
        public readonly MenuLayout layoutEndingS = new Priravia.Layouts.Menus.EndingS();
        public readonly MenuLayout layoutEndingM = new Priravia.Layouts.Menus.EndingM();

        /// <summary>
        /// Two-stage init guards. The first makes InitEngine1 run once. The second is set at the
        /// start of InitEngine2 and gates every call into systems that exist only afterwards:
        /// Update's control polling, CurrentSnapshot, InitSnapshot and OnApplicationFocus.
        /// </summary>
        private bool gameEngineInitialized1 = false;
        private bool gameEngineInitialized2 = false;

        /// <summary>
        /// Backing field of HardcoreMode; the rest of the class writes it only through the
        /// property, so every real change marks the stories outdated.
        /// </summary>
        private bool hardcoreMode = false;

        /// <summary>
        /// layoutChangeStarted and menuBusy together decide CanClick; both are written through
        /// their properties, which call UpdateCanClick, so CanClick never goes stale.
        /// </summary>
        private bool layoutChangeStarted = false;
        private bool menuBusy = false;
        private bool invicibleMode = false;
        private bool pause = false;
        private bool inGameCutscene = false;

        /// <summary>
        /// Names of the events currently posted to EventManager; null means nothing is playing on
        /// that channel. currentPlayerJumpStyle starts empty and is overridden on read while
        /// discreet jumps are enabled.
        /// </summary>
        private string currentMusic = null;
        private string currentAmbiance = null;
        private string currentSnapshot = null;
        private string currentPlayerJumpStyle = string.Empty;

        /// <summary>
        /// Duration InitLayout uses to reveal the new scene. GoToLayout sets it to 1 and
        /// RestartLayout to 0.5 before the fade starts, so the reveal matches the kind of
        /// transition; the initial 1 covers the first scene.
        /// </summary>
        private float layoutFadeTime = 1f;

        /// <summary>
        /// Created in InitEngine2 from the Player1 and Player2 children of the audio hierarchy and
        /// null until then. GetPlayerSoundTimeline maps index 0 to the first and any other index to
        /// the second.
        /// </summary>
        private PlayerSoundTimelines player1Timelines;
        private PlayerSoundTimelines player2Timelines;

        /// <summary>
        /// Static list of preview animation names built by InitLevelNameArray: DEFAULT first, then
        /// the names of menu-visible levels, read once with hardcore on and once with it off.
        /// </summary>
        public static string[] LevelNameArray {
            get;
            private set;
        }
        
        /// <summary>
        /// Holds the solo story at index 0 and the co-op story at index 1, in the order
        /// InitLevelLayouts adds them; CurrentStory and GetStory(bool) index it directly. Stories
        /// is a read-only view over this same list, set in the constructor, so it shows later
        /// additions without exposing Add.
        /// </summary>
        private readonly List<Story> stories = new List<Story>();
        public IList<Story> Stories {
            get;
            private set;
        }
        
        /// <summary>
        /// Menu layouts keyed by LayoutName; InitPreview looks the active scene name up here.
        /// Dictionary.Add throws on a duplicate key, so two layouts sharing a name would abort
        /// InitMenuLayouts.
        /// </summary>
        private readonly Dictionary<string, MenuLayout> menuLayouts = new Dictionary<string, MenuLayout>();
        public int SaveSlot {
            get;
            private set;
        }
        /// <summary>
        /// Recomputed by UpdateCanClick; true only when no layout change is running and the menu is
        /// not marked busy.
        /// </summary>
        public bool CanClick {
            get;
            private set;
        }
        /// <summary>
        /// True while the current transition reloads the same scene. TransitionFromSameLevel then
        /// returns true at once, and Preview_InitLayout skips its demo-lock icon update.
        /// </summary>
        public bool LayoutRestarted {
            get;
            private set;
        }
        /// <summary>
        /// Selects the story: CurrentStory uses index 1 when this is true. GoToLevelSelection sets
        /// it, or InitPreview sets it from the scene open in the editor.
        /// </summary>
        public bool Coop {
            get;
            private set;
        }
        public bool IsInterfaceHidden {
            get;
            private set;
        }
        /// <summary>
        /// IsPreview, IsDemo, DisableQuit, DisableSteam, PriraviaTable and the four flags after it
        /// are copied once from GameEngineLoader in InitEngine1. IsOnMobile comes from the loader
        /// only in the editor; elsewhere it comes from the platform checks. Preview_Update can flip
        /// IsPreview, IsOnMobile and IsDemo at run time.
        /// </summary>
        public bool IsPreview {
            get;
            private set;
        }
        public bool IsOnMobile {
            get;
            private set;
        }
        public bool IsDemo {
            get;
            private set;
        }
        public bool DisableQuit {
            get;
            private set;
        }
        public bool DisableSteam {
            get;
            private set;
        }
        public bool PriraviaTable {
            get;
            private set;
        }
        public bool LevelSelectionStartsAtLvl1 {
            get;
            private set;
        }
        public bool AlwaysDisplayControllerShortcuts {
            get;
            private set;
        }
        public bool DontPauseInEditor {
            get;
            private set;
        }
        public bool AllowSteamInEditor {
            get;
            private set;
        }
        /// <summary>
        /// Set by Preview_Update when a preview toggle changes. Preview_InitLayout clears it on the
        /// next scene load and marks every story outdated at that point.
        /// </summary>
        public bool DoesNeedReload {
            get;
            private set;
        }
        /// <summary>
        /// Counters advanced in FixedUpdate. NormaTime always grows; PauseTime grows only while not
        /// paused; CutsceneTime grows only while neither paused nor in a cutscene. Example: a 0.02
        /// step during a cutscene adds 0.02 to the first two and nothing to CutsceneTime.
        /// </summary>
        public float NormaTime {
            get;
            private set;
        }
        public float PauseTime {
            get;
            private set;
        }
        public float CutsceneTime {
            get;
            private set;
        }
        /// <summary>
        /// CurrentLayout is set by InitEngine1 and is not null afterwards. PreviousLayout starts as
        /// the loading layout. NextLayout is non-null only from GoToLayout until the fade
        /// completes, and null throughout a restart.
        /// </summary>
        public Layout CurrentLayout {
            get;
            private set;
        }
        public Layout PreviousLayout {
            get;
            private set;
        }
        public Layout NextLayout {
            get;
            private set;
        }

        /// <summary>
        /// Raised through the On* helpers below, which skip the call when no handler is attached.
        /// LoadingLayout's argument is false on a restart or when the same layout is loaded again.
        /// </summary>
        public event GameEngineAction PlayerJumpStyleChanged;
        public event GameEngineAction InvicibleModeChanged;
        public event GameEngineAction PauseChanged;
        public event GameEngineAction InGameCutsceneChanged;
        public event GameEngineAction<bool> LoadingLayout;

        public bool HardcoreMode {
            get {
                return hardcoreMode;
            }
            set {
                // Only a real change marks the stories outdated, so setting the same value costs
                // nothing. InitLevelNameArray flips the value twice to read level data under each
                // difficulty.
                if (hardcoreMode != value) {
                    hardcoreMode = value;
                    foreach (Story story in Stories) {
                        story.MarkAsOutdated();
                    }
                }
            }
        }

        /// <summary>
        /// Single-letter difficulty code; InitPreview turns hardcore on only when the difficulty
        /// parsed from a level scene name equals the same "H".
        /// </summary>
        public string DifficultyString {
            get {
                return HardcoreMode ? "H" : "N";
            }
        }

        /// <summary>
        /// Indexes stories directly, so it throws ArgumentOutOfRangeException until
        /// InitLevelLayouts has added both stories.
        /// </summary>
        public Story CurrentStory {
            get {
                return stories[Coop ? 1 : 0];
            }
        }

        public bool LayoutChangeStarted {
            get {
                return layoutChangeStarted;
            }
            private set {
                layoutChangeStarted = value;
                UpdateCanClick();
            }
        }

        /// <summary>
        /// Public setter. Every write, even of an unchanged value, refreshes CanClick; InitLayout
        /// holds it true while a layout sets itself up.
        /// </summary>
        public bool MenuBusy {
            get {
                return menuBusy;
            }
            set {
                menuBusy = value;
                UpdateCanClick();
            }
        }

        /// <summary>
        /// Private setter; only Preview_Update toggles it in this class, and the event is raised
        /// only when the value actually changes.
        /// </summary>
        public bool InvicibleMode {
            get {
                return invicibleMode;
            }
            private set {
                if (invicibleMode != value) {
                    invicibleMode = value;
                    OnInvicibleModeChanged();
                }
            }
        }

        public bool Pause {
            get {
                return pause;
            }
            set {
                // On a change, the pause state is sent to EventManager with 0.1 as the transition
                // argument before PauseChanged is raised, so handlers run after the audio side has
                // been told.
                if (pause != value) {
                    pause = value;
                    EventManager.Instance.SetPause(pause, 0.1f);
                    OnPauseChanged();
                }
            }
        }

        public bool InGameCutscene {
            get {
                return inGameCutscene;
            }
            set {
                if (inGameCutscene != value) {
                    // The event is raised only on a change; InitLayout clears this flag on every
                    // scene load, so a cutscene state never carries over into a new scene.
                    inGameCutscene = value;
                    OnInGameCutsceneChanged();
                }
            }
        }

        public bool PauseOrCutscene {
            get {
                return Pause || InGameCutscene;
            }
        }

        public string CurrentMusic {
            get {
                return currentMusic;
            }
            set {
                // The previous event is stopped before the new one is posted. Assigning the same
                // name keeps it playing without a restart, and assigning null only stops.
                // GoToLayout assigns null when the next layout names different music.
                if (currentMusic != value) {
                    if (currentMusic != null) {
                        EventManager.Instance.PostEvent(currentMusic, EventAction.StopSound);
                    }
                    currentMusic = value;
                    if (currentMusic != null) {
                        EventManager.Instance.PostEvent(currentMusic);
                    }
                }
            }
        }

        public string CurrentAmbiance {
            get {
                return currentAmbiance;
            }
            set {
                // Same stop-then-start rule as CurrentMusic, on its own channel, so music and
                // ambiance change independently.
                if (currentAmbiance != value) {
                    if (currentAmbiance != null) {
                        EventManager.Instance.PostEvent(currentAmbiance, EventAction.StopSound);
                    }
                    currentAmbiance = value;
                    if (currentAmbiance != null) {
                        EventManager.Instance.PostEvent(currentAmbiance);
                    }
                }
            }
        }

        public string CurrentSnapshot {
            get {
                return currentSnapshot;
            }
            set {
                if (currentSnapshot != value) {
                    currentSnapshot = value;
                    // The value is always stored, but it reaches EventManager only after
                    // InitEngine2 has created the audio objects; InitSnapshot in Start reapplies
                    // whatever was stored before that.
                    if (gameEngineInitialized2) {
                        EventManager.Instance.SetSnapshot(currentSnapshot, 0.5f);
                    }
                }
            }
        }

        public string CurrentPlayerJumpStyle {
            get {
                // Reads "Discreet" whenever that option is on, whatever style is stored.
                return OptionsData.Settings.DiscreetJumps ? "Discreet" : currentPlayerJumpStyle;
            }
            set {
                if (currentPlayerJumpStyle != value) {
                    currentPlayerJumpStyle = value;
                    // The stored style still updates while discreet jumps are on, but no event is
                    // raised then because the value read back does not change. Turning the option
                    // off later exposes the stored style without any event from here.
                    if (!OptionsData.Settings.DiscreetJumps) {
                        OnPlayerJumpStyleChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Wraps stories in a read-only view before Awake runs, so Stories is never null even while
        /// the list is still empty.
        /// </summary>
        protected GameEngine() {
            Stories = stories.AsReadOnly();
        }

        private void OnPlayerJumpStyleChanged() {
            if (PlayerJumpStyleChanged != null) {
                PlayerJumpStyleChanged();
            }
        }

        private void OnInvicibleModeChanged() {
            if (InvicibleModeChanged != null) {
                InvicibleModeChanged();
            }
        }

        private void OnPauseChanged() {
            if (PauseChanged != null) {
                PauseChanged();
            }
        }

        private void OnInGameCutsceneChanged() {
            if (InGameCutsceneChanged != null) {
                InGameCutsceneChanged();
            }
        }

        private void OnLoadingLayout(bool changingLayout) {
            if (LoadingLayout != null) {
                LoadingLayout(changingLayout);
            }
        }

        /// <summary>
        /// Subscribed to Unity's sceneLoaded only while this component is enabled. Every scene
        /// load, restarts included, goes through OnLayoutLoaded into InitLayout.
        /// </summary>
        protected void OnEnable() {
            SceneManager.sceneLoaded += OnLayoutLoaded;
        }

        protected void OnDisable() {
            SceneManager.sceneLoaded -= OnLayoutLoaded;
        }

        /// <summary>
        /// Awake runs the first init stage. Start then reapplies the stored snapshot, which takes
        /// effect only if InitEngine2 has already run.
        /// </summary>
        protected void Awake() {
            InitEngine1();
        }

        protected void Start() {
            InitSnapshot();
        }

        /// <summary>
        /// Time.deltaTime read inside FixedUpdate gives the fixed timestep, so each counter grows
        /// by one fixed step per physics tick, not per rendered frame.
        /// </summary>
        protected void FixedUpdate() {
            float deltaTime = Time.deltaTime;
            NormaTime += deltaTime;
            if (!Pause) {
                PauseTime += deltaTime;
                if (!InGameCutscene) {
                    CutsceneTime += deltaTime;
                }
            }
        }

        /// <summary>
        /// ControlManager is polled only after InitEngine2 has called ControlManager.Init. The
        /// current layout is updated every frame, including while the loading layout waits for the
        /// second stage.
        /// </summary>
        protected void Update() {
            if (gameEngineInitialized2) {
                ControlManager.Instance.Update(this);
            }
            CurrentLayout.Update();
        }

        /// <summary>
        /// Resets the pause, water, gravity, hidden-block and lava states on EventManager and
        /// restores the default snapshot, all with zero duration; the whole reset is skipped when
        /// EventManager.Instance is null.
        /// </summary>
        protected void OnApplicationQuit() {
            if (EventManager.Instance != null) {
                EventManager.Instance.SetPause(false, 0f);
                EventManager.Instance.SetWater(false, 0f, 0f);
                EventManager.Instance.SetP2Water(false, false, 0f);
                EventManager.Instance.SetGravity(false, 0f);
                EventManager.Instance.SetHiddenBlocks(false, 0f);
                EventManager.Instance.SetLavaDeath(false, 0f);
                EventManager.Instance.SetSnapshot(DEFAULT_SNAPSHOT, 0f);
            }
        }

        /// <summary>
        /// Keyed by LayoutName, the same string InitPreview compares with the active scene name and
        /// OnLayoutFadeOutComplete passes to LoadSceneAsync.
        /// </summary>
        private void RegisterMenuLayout(MenuLayout menuLayout) {
            menuLayouts.Add(menuLayout.LayoutName, menuLayout);
        }

        /// <summary>
        /// Example: FadeOutLayout sets layoutChangeStarted, so CanClick becomes false. InitLayout
        /// then sets menuBusy before clearing layoutChangeStarted, and only the final MenuBusy =
        /// false makes CanClick true again.
        /// </summary>
        private void UpdateCanClick() {
            CanClick = !(layoutChangeStarted || menuBusy);
        }

        #region Init

        private void InitEngine1() {
            // The flag is set before any work is done, so a second call, even one reached during
            // setup, returns at once.
            if (!gameEngineInitialized1) {
                
                Debug.Log("GameEngine.InitEngine()");

                gameEngineInitialized1 = true;

                // Helper objects created once and kept across every scene load.
                // LayoutFader.Instance is used further down, after these are created.
                DontDestroyOnLoad(Layout.CreateGameObject(LAYOUT_FADER_PREFAB));
                DontDestroyOnLoad(Layout.CreateGameObject(SOUND_LISTENER_PREFAB));
                DontDestroyOnLoad(Layout.CreateGameObject(LAYOUT_SOUNDS_MANAGER_PREFAB));
                DontDestroyOnLoad(Layout.CreateGameObject(EVENT_SYSTEM_PREFAB));
                DontDestroyOnLoad(Layout.CreateGameObject(IN_CONTROL_PREFAB));
                DontDestroyOnLoad(Layout.CreateGameObject(HIDDEN_BLOCKS_FADER_PREFAB));
                DontDestroyOnLoad(Layout.CreateGameObject(INVERTABLE_SCENERY_FADER_PREFAB));
                DontDestroyOnLoad(Layout.CreateGameObject(MOVING_OBJECTS_MANAGER_PREFAB));
                DontDestroyOnLoad(Layout.CreateGameObject(COMMON_RESOURCES_PREFAB));

                Debug.Log("###DEBUG### Created singletons.");

                // Build switches are read from the GameEngineLoader singleton and copied once;
                // changing the loader afterwards does not affect these properties.
                GameEngineLoader engineLoader = SingletonBehaviour<GameEngineLoader>.Instance;

                IsDemo = engineLoader.isDemo;
                IsPreview = engineLoader.isPreview;
                DisableQuit = engineLoader.disableQuit;
                DisableSteam = engineLoader.disableSteam;
                PriraviaTable = engineLoader.priraviaTable;
                LevelSelectionStartsAtLvl1 = engineLoader.levelSelectionStartsAtLvl1;
                AlwaysDisplayControllerShortcuts = engineLoader.alwaysDisplayControllerShortcuts;
                DontPauseInEditor = engineLoader.dontPauseInEditor;
                AllowSteamInEditor = engineLoader.allowSteamInEditor;

                Debug.Log("###DEBUG### Initializing platform.");
                // Example: a desktop build with disableSteam false gets SteamPlatform; the editor
                // gets EditorPlatform unless allowSteamInEditor is set; a mobile platform always
                // gets EditorPlatform.
                if ((!Application.isEditor || AllowSteamInEditor) && !DisableSteam && !Application.isMobilePlatform) {
                    Platform.Init<SteamPlatform>();
                } else {
                    Platform.Init<EditorPlatform>();
                }
                Debug.Log("###DEBUG### Platform initialized.");

                // The fader finishing its fade-in means the screen is fully covered. That is when
                // OnLayoutFadeOutComplete ends the old layout and starts the next scene load.
                LayoutFader.Instance.GroupFade.FadeInComplete += OnLayoutFadeOutComplete;

                IsInterfaceHidden = false;
                DoesNeedReload = false;
                // Stories is still empty at this point and hardcoreMode already starts false, so
                // this assignment marks nothing outdated.
                HardcoreMode = false;

                // Menu layouts and both stories must exist before InitLevelNameArray walks the
                // stories and before InitPreview resolves the active scene to a layout.
                InitMenuLayouts();
                InitLevelLayouts();

                InitLevelNameArray();

                // In the editor the layout is resolved from whichever scene is open, so play
                // starts on that scene's layout. Builds always start on the loading layout, which
                // also makes the InitEngine2 call below return early.
                if (Application.isEditor) {
                    IsOnMobile = engineLoader.testIsOnMobile;
                    InitPreview();
                } else {
                    IsOnMobile = Application.isMobilePlatform && Input.touchSupported;
                    CurrentLayout = layoutLoading;
                }

                // PreviousLayout starts as the loading layout, so it is not null before the first
                // change. simulateMouseWithTouches makes Unity report touches as mouse input as
                // well.
                PreviousLayout = layoutLoading;
                Input.simulateMouseWithTouches = true;

                Debug.Log("###DEBUG### InitEngine1() complete.");

                // Proceeds now only if CurrentLayout is not the loading layout; otherwise
                // InitLayout retries on later scene loads.
                InitEngine2();
            }
        }

        private void InitEngine2() {
            // Runs at most once, and only after a layout other than loading is current. Example: a
            // build starts on loading, so the call from InitEngine1 returns early; once GoToLayout
            // switches CurrentLayout and the next scene loads, InitLayout calls this again and it
            // proceeds.
            if (!gameEngineInitialized2 && CurrentLayout != layoutLoading) {
                Debug.Log("###DEBUG### InitEngine2() started.");

                gameEngineInitialized2 = true;

                // The audio prefab exists only from this stage on. The player timelines are then
                // found under the Sfx/Players/Player1 and Player2 children of the FabricManager's
                // transform.
                DontDestroyOnLoad(Layout.CreateGameObject(FABRIC_PREFAB));
                Transform sfx = FabricManager.Instance.transform;
                Transform players = sfx.GetChildWithName("Sfx").GetChildWithName("Players");
                player1Timelines = new PlayerSoundTimelines(1, players.GetChildWithName("Player1"));
                player2Timelines = new PlayerSoundTimelines(2, players.GetChildWithName("Player2"));

                Debug.Log("###DEBUG### Fabric initialized.");

                // The remaining subsystems start in this fixed order. The guard flag is already
                // set, so if one of them throws, this stage is not attempted again.
                ControlManager.Init();
                
                Debug.Log("###DEBUG### Control Manager initialized.");

                OptionsData.Init();

                Debug.Log("###DEBUG### Options initialized.");

                ProgressData.Init();

                Debug.Log("###DEBUG### Save initialized.");

                SpeedrunManager.Init();

                Debug.Log("###DEBUG### InitEngine2() complete.");
            }
        }

        private void InitSnapshot() {
            // Needed because a snapshot assigned before InitEngine2 ran was only stored, never
            // sent.
            if (gameEngineInitialized2) {
                EventManager.Instance.SetSnapshot(currentSnapshot, 0.5f);
            }
        }

        private void InitMenuLayouts() {
            // All fifteen menu layouts are registered here; InitPreview can resolve a scene to a
            // menu layout only if it is listed.
            RegisterMenuLayout(layoutLoading);
            RegisterMenuLayout(layoutDrabenorStudio);
            RegisterMenuLayout(layoutPublisher);
            RegisterMenuLayout(layoutFabricLogo);
            RegisterMenuLayout(layoutNotes);
            RegisterMenuLayout(layoutMainMenu);
            RegisterMenuLayout(layoutBonus);
            RegisterMenuLayout(layoutCredits);
            RegisterMenuLayout(layoutStorySelection);
            RegisterMenuLayout(layoutCoopControlsSelection);
            RegisterMenuLayout(layoutLevelSelectionS);
            RegisterMenuLayout(layoutLevelSelectionM);
            RegisterMenuLayout(layoutDemoEnding);
            RegisterMenuLayout(layoutEndingS);
            RegisterMenuLayout(layoutEndingM);
        }

        private void InitPreview() {

            // Resolves the open scene to a layout in two ways: by menu name first, then by parsing
            // level and cutscene names.
            string sceneName = SceneManager.GetActiveScene().name;

            if (menuLayouts.ContainsKey(sceneName)) {

                CurrentLayout = menuLayouts[sceneName];
                // These three menu scenes switch Coop on when opened directly; any other menu
                // leaves it false.
                if (CurrentLayout == layoutCoopControlsSelection ||
                    CurrentLayout == layoutLevelSelectionM ||
                    CurrentLayout == layoutEndingM) {
                    Coop = true;
                }

            } else {

                // Scenes whose names start with "Cutscene " or "Level " are parsed with
                // LayoutNameFormat. Only the level pattern carries a difficulty token, which the
                // level branch reads with DifficultyString.
                bool isCutscene = sceneName.StartsWith("Cutscene ");
                bool isLevelOrCutscene = isCutscene || sceneName.StartsWith("Level ");

                if (isLevelOrCutscene) {
                    try {

                        LayoutNameFormat format = new LayoutNameFormat(isCutscene ? "Cutscene S W-ZN" : "Level S D W-ZN");
                        // Names shorter than minSize are skipped. The story, world and level
                        // lookups can each yield null; any null ends the chain and leaves
                        // CurrentLayout null for the fallback below.
                        if (sceneName.Length >= format.minSize) {
                            Story story = GetStory(format.StoryString(sceneName));
                            if (story != null) {
                                World world = story[format.WorldNo(sceneName)];
                                if (world != null) {
                                    Level level = world[format.LevelName(sceneName)];
                                    if (level != null) {
                                        if (isCutscene) {
                                            // A cutscene scene resolves to the level's
                                            // OuterCutscene layout, not to the level itself, and
                                            // leaves HardcoreMode untouched.
                                            CurrentLayout = level.OuterCutscene;
                                        } else {
                                            CurrentLayout = level;
                                            // Only "H" turns hardcore on; any other token sets it
                                            // to false.
                                            HardcoreMode = format.DifficultyString(sceneName).Equals("H");
                                        }
                                    }
                                }
                            }
                        }

                    } catch (System.ArgumentOutOfRangeException ex) {
                        // Parse errors of these two kinds are logged and swallowed; CurrentLayout
                        // stays null and the fallback below applies.
                        Debug.LogError("Something went wrong durring the parsing: " + ex.Message);
                    } catch (System.FormatException ex) {
                        Debug.LogError("Something went wrong durring the parsing: " + ex.Message);
                    }
                }

                // An unresolved scene falls back to the loading layout, which also keeps
                // InitEngine2 waiting. A resolved game-started layout supplies its own Coop value.
                if (CurrentLayout == null) {
                    Debug.LogError("Can't find layout '" + sceneName + "'! CurrentLayout set to 'Loading'.");
                    CurrentLayout = layoutLoading;
                } else if (CurrentLayout is GameStartedLayout) {
                    Coop = ((GameStartedLayout) CurrentLayout).Coop;
                }
            }

            // Created with alpha 0 when the interface is hidden; each icon's ACTIVE parameter
            // starts from the flag it displays.
            previewIcons = Layout.CreateGameObject(PREVIEW_ICONS_PREFAB).GetComponent<PreviewIcons>();
            previewIcons.CanvasGroup.alpha = IsInterfaceHidden ? 0 : 1;
            previewIcons.IconDemo.SetBool(ACTIVE, IsDemo);
            previewIcons.IconPlatform.SetBool(ACTIVE, IsOnMobile);
            previewIcons.IconPreview.SetBool(ACTIVE, IsPreview);
            previewIcons.IconReload.SetBool(ACTIVE, DoesNeedReload);

            TheTestClass.Test();
        }

        private void InitLevelNameArray() {

            // Capacity leaves room for DEFAULT plus THEORIC_LEVEL_COUNT names.
            List<string> result = new List<string>(THEORIC_LEVEL_COUNT + 1) {
                DEFAULT
            };

            // Flips HardcoreMode twice, so names are collected once per difficulty and the mode
            // ends where it began. Example: starting from false, the first pass runs with true and
            // the second with false. Each flip also marks every story outdated.
            for (int i = 0; i < 2; i++) {
                HardcoreMode = !HardcoreMode;
                foreach (Story story in Stories) {
                    foreach (World world in story.Worlds) {
                        foreach (Level level in world.Levels) {
                            // Only levels with IsAvailableInMenu contribute. A level available in
                            // both passes adds two entries, one per difficulty, in story, world
                            // and level order.
                            if (level.IsAvailableInMenu) {
                                result.Add(level.PreviewAnimName);
                            }
                        }
                    }
                }
            }

            LevelNameArray = result.ToArray();
        }

        #endregion Init

        #region Layout management

        /// <summary>
        /// Called for every loaded scene. Running InitEngine2 first means a deferred second stage
        /// completes before the layout initializes.
        /// </summary>
        private void InitLayout() {
            InitEngine2();

            Debug.Log("GameEngine.InitLayout() - " + CurrentLayout.LayoutName);

            // MenuBusy stays true while the layout sets itself up, so clicks are refused. Pause
            // and InGameCutscene are cleared so the new scene never inherits them; their events
            // fire if either was on.
            MenuBusy = true;
            LayoutChangeStarted = false;
            Pause = false;
            InGameCutscene = false;
            
            // The reveal is scheduled for the next frame with the duration chosen by GoToLayout or
            // RestartLayout.
            LayoutFader.Instance.UpdateCamera();
            LayoutFader.Instance.FadeOutLayerNextFrame(layoutFadeTime);
            
            CurrentLayout.InitLayout();
            MenuBusy = false;
        }
        
        /// <summary>
        /// The Conditional attribute drops calls to this method wherever UNITY_EDITOR is not
        /// defined. It warns when more than one FabricManager exists, applies a pending reload by
        /// marking every story outdated, and on a non-restart load sets the demo icon's LOCKED
        /// state.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        private void Preview_InitLayout() {
            if (FindObjectsOfType<FabricManager>().Length > 1) {
                Debug.LogError("Multiple instances of Fabric have been detected! Be sure to remove Fabric instances of levels, or shit will happen!");
            }

            if (DoesNeedReload) {
                DoesNeedReload = false;
                previewIcons.IconReload.SetBool(ACTIVE, DoesNeedReload);

                foreach (Story story in Stories) {
                    story.MarkAsOutdated();
                }
            }

            if (!LayoutRestarted) {
                // LOCKED is true in the same layouts where Preview_Update refuses to toggle the
                // demo flag with F2.
                previewIcons.IconDemo.SetBool(LOCKED, CurrentLayout is GameStartedLayout || CurrentLayout is Priravia.Layouts.Menus.LevelSelection);
            }
        }

        /// <summary>
        /// Editor-only hotkeys; every toggle updates the matching preview icon immediately.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        private void Preview_Update() {
            if (Input.GetKeyDown(KeyCode.L) && ControlManager.CtrlPressed()) {
                // Ctrl+L switches En to Fr; any other current language, Fr included, becomes En.
                Option<Lang>.CurrentValue = Option<Lang>.CurrentValue == Lang.En ? Lang.Fr : Lang.En;
            }
    
            if (Input.GetKeyDown(KeyCode.F1)) {
                IsInterfaceHidden = !IsInterfaceHidden;
                previewIcons.CanvasGroup.alpha = IsInterfaceHidden ? 0 : 1;
            }

            // The remaining toggles work only while the interface is visible. Each preview toggle
            // sets DoesNeedReload, which is applied on the next scene load.
            if (!IsInterfaceHidden) {
                if (Input.GetKeyDown(KeyCode.F2) && !(CurrentLayout is GameStartedLayout || CurrentLayout is Priravia.Layouts.Menus.LevelSelection)) {
                    // Refused inside game-started and level-selection layouts. Unlike the other
                    // toggles, this one also re-runs ProgressData.Init at once.
                    IsDemo = !IsDemo;
                    DoesNeedReload = true;
                    previewIcons.IconDemo.SetBool(ACTIVE, IsDemo);
                    previewIcons.IconReload.SetBool(ACTIVE, DoesNeedReload);
                    ProgressData.Init();
                }

                if (Input.GetKeyDown(KeyCode.F3)) {
                    IsOnMobile = !IsOnMobile;
                    DoesNeedReload = true;
                    previewIcons.IconPlatform.SetBool(ACTIVE, IsOnMobile);
                    previewIcons.IconReload.SetBool(ACTIVE, DoesNeedReload);
                }

                if (Input.GetKeyDown(KeyCode.F4)) {
                    IsPreview = !IsPreview;
                    DoesNeedReload = true;
                    previewIcons.IconPreview.SetBool(ACTIVE, IsPreview);
                    previewIcons.IconReload.SetBool(ACTIVE, DoesNeedReload);
                }

                // The only place this class changes InvicibleMode; the setter raises
                // InvicibleModeChanged on each flip.
                if (Input.GetKeyDown(KeyCode.I) && ControlManager.CtrlPressed()) {
                    InvicibleMode = !InvicibleMode;
                    previewIcons.IconInvicibleMode.SetBool(ACTIVE, InvicibleMode);
                }
            }
        }
        #endregion Layout management

        /// <summary>
        /// Ignored while a change is running. A null NextLayout tells OnLayoutFadeOutComplete to
        /// reload the active scene by build index; CurrentLayout, music and ambiance are left as
        /// they are.
        /// </summary>
        public void RestartLayout() {
            if (!LayoutChangeStarted) {
                NextLayout = null;
                LayoutRestarted = true;
                layoutFadeTime = 0.5f;
                FadeOutLayout(layoutFadeTime);
            }
        }

        /// <summary>
        /// Ignored while another change is running, so the first request wins until the new scene
        /// initializes.
        /// </summary>
        public void GoToLayout(Layout layout) {
            if (!LayoutChangeStarted) {
                NextLayout = layout;
                LayoutRestarted = false;
                layoutFadeTime = 1f;
                FadeOutLayout(layoutFadeTime);

                // Example: if both layouts report the same Music name, CurrentMusic is not touched
                // and the track continues across the load; if the names differ, it is set to null,
                // which stops the old track.
                if (NextLayout.Music != CurrentMusic) {
                    CurrentMusic = null;
                }

                if (NextLayout.Ambiance != CurrentAmbiance) {
                    CurrentAmbiance = null;
                }
            }
        }

        /// <summary>
        /// A restart always counts as the same level.
        /// </summary>
        public bool TransitionFromSameLevel() {
            if (LayoutRestarted) {
                return true;
            }
            // While a change is running, the comparison partner is the incoming layout; after the
            // load, it is the layout just left. Example: fading from level X toward Y compares X
            // with Y; once Y is loaded and initialized, Y is compared with X.
            Layout previousLayout = layoutChangeStarted ? NextLayout : PreviousLayout;
            if (CurrentLayout is Level && previousLayout is Level) {
                // Two levels count as the same when they share FirstPart; a non-level on either
                // side gives false.
                return ((Level) CurrentLayout).FirstPart == ((Level) previousLayout).FirstPart;
            }
            return false;
        }

        /// <summary>
        /// LayoutChangeStarted is set first, which disables clicks and blocks further GoToLayout
        /// and RestartLayout calls; only then does the fader start covering the screen.
        /// </summary>
        private void FadeOutLayout(float fadeTime) {
            LayoutChangeStarted = true;
            LayoutFader.Instance.FadeInLayer(fadeTime);
        }

        /// <summary>
        /// Runs when the screen is fully covered. It ends the current layout before any scene work
        /// and detaches the sound listener.
        /// </summary>
        private void OnLayoutFadeOutComplete() {
            CurrentLayout.OnLayoutEnd();
            // Detach is skipped if the SoundListener singleton has already been destroyed.
            if (!SingletonBehaviour<SoundListener>.Destroyed) {
                SingletonBehaviour<SoundListener>.Instance.Detach();
            }

            // Restart branch: the active scene reloads and LoadingLayout receives false.
            if (NextLayout == null) {
                OnLoadingLayout(false);
                SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
            } else {
                // Going to the layout that is already current reloads its scene without touching
                // PreviousLayout, and LoadingLayout receives false.
                bool changingLayout = NextLayout != CurrentLayout;
                OnLoadingLayout(changingLayout);
                if (changingLayout) {
                    PreviousLayout = CurrentLayout;
                    CurrentLayout = NextLayout;
                }
                // NextLayout is null from here on, while LayoutChangeStarted stays true until
                // InitLayout clears it after the load.
                NextLayout = null;
                SceneManager.LoadSceneAsync(CurrentLayout.LayoutName);
            }
        }

        /// <summary>
        /// Runs for every loaded scene, whatever the load mode.
        /// </summary>
        private void OnLayoutLoaded(Scene scene, LoadSceneMode mode) {
            InitLayout();
        }

        public void OnWindowSizeChanged() {
            CurrentLayout.OnWindowSizeChanged();
        }

        /// <summary>
        /// Entry is refused unless the first level of the chosen story is unlocked, or in preview
        /// mode. Coop and HardcoreMode are set before that check, because CurrentStory depends on
        /// Coop. Co-op goes through controls selection first, except on PriraviaTable.
        /// </summary>
        public void GoToLevelSelection(bool coop, bool hardcore) {
            Coop = coop;
            HardcoreMode = hardcore;
            if (IsPreview || CurrentStory.FirstLevel().IsUnlocked()) {
                if (hardcore) {
                    // Passes IsUnlocked as a delegate, not its result; the first-level check above
                    // has already passed at this point.
                    Achievement.NightmareBegins.Unlock(CurrentStory.FirstLevel().IsUnlocked);
                }
                if (Coop && !PriraviaTable) {
                    GoToLayout(layoutCoopControlsSelection);
                } else {
                    GoToLevelSelection();
                }
            }
        }

        /// <summary>
        /// Picks the co-op or solo level selection from the current Coop value.
        /// </summary>
        public void GoToLevelSelection() {
            GoToLayout(Coop ? layoutLevelSelectionM : layoutLevelSelectionS);
        }

        public void ResetProgressSave() {
            ProgressData.Instance.Reset();
        }

        public void TogglePause() {
            Pause = !Pause;
        }

        /// <summary>
        /// Index 1 for co-op and 0 for solo, the same mapping as CurrentStory but for any flag.
        /// </summary>
        public Story GetStory(bool coop) {
            return stories[coop ? 1 : 0];
        }

        /// <summary>
        /// Linear search by exact, case-sensitive StoryString; returns null when nothing matches,
        /// which InitPreview treats as an unresolved scene.
        /// </summary>
        public Story GetStory(string storyString) {
            foreach (var story in stories) {
                if (story.StoryString.Equals(storyString)) {
                    return story;
                }
            }
            return null;
        }

        /// <summary>
        /// Index 0 returns the first player's timelines; any other value returns the second's. Both
        /// are null before InitEngine2.
        /// </summary>
        public PlayerSoundTimelines GetPlayerSoundTimeline(int index) {
            return index == 0 ? player1Timelines : player2Timelines;
        }

        private PreviewIcons previewIcons;

        /// <summary>
        /// The layout always hears about focus changes. The volume rule needs options, so it waits
        /// for InitEngine2. Example: losing focus with MuteInBackground on gives false; with it
        /// off, the master volume can stay active.
        /// </summary>
        protected void OnApplicationFocus(bool focus) {
            CurrentLayout.OnApplicationFocus(focus);
            if (gameEngineInitialized2) {
                OptionsData.Settings.MasterVolume.CanBeActive = focus || !OptionsData.Settings.MuteInBackground;
            }
        }

        public void OnGameOverlay(bool overlay) {
            CurrentLayout.OnGameOverlay(overlay);
        }

        public uint SteamAppId() {
            return (uint) (IsDemo ? PRIRAVIA_STEAM_DEMO_ID : PRIRAVIA_STEAM_FULL_ID);
        }

        #region Level creation
        /// <summary>
        /// Builds both story graphs. Each level takes its world, its name within that world, a link
        /// to the level it follows (usually with a direction), sound settings, a flag and score
        /// settings; plain Level instances also take a trailing flag. A level must be created after
        /// every level it links to, so links to levels created later are added with
        /// AddPreviousLevels.
        /// </summary>
        private void InitLevelLayouts() {
            #region Story S
            #region World 1 A
            // Solo story, added first, so it sits at index 0.
            Story story_s = new Story(false);
            stories.Add(story_s);

            // Zones map letters to names; the letter at the start of each level name below matches
            // one of these letters.
            World world_1_A = new World(story_s);
            world_1_A.RegisterZone("A", "WayOfAwakening");
            world_1_A.RegisterZone("B", "ShadowGrowthPath");
            world_1_A.RegisterZone("C", "SunkenGears");
            world_1_A.RegisterZone("D", "EyeOfThePast");

            // First solo level. Its constructor takes no link, so it has no predecessor; every
            // later level in this world chains to the one before it with Direction.Right.
            Level level_s_1_A1 = new Priravia.Layouts.Levels.Level_S_1_A1(world_1_A, "A1", new SoundSettings("W1Z1", "Zik1", "Amb1", string.Empty, null, "Cutscene2"), true, new LevelScoreSettings(2, 2, 0, 0));
            Level level_s_1_A2 = new Level(world_1_A, "A2", new LevelLink2D(level_s_1_A1, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), true, new LevelScoreSettings(3, 3, 0, 0), true);
            Level level_s_1_A3 = new Priravia.Layouts.Levels.Level_S_1_A3(world_1_A, "A3", new LevelLink2D(level_s_1_A2, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), true, new LevelScoreSettings(5, 6, 0, 0));
            Level level_s_1_A4 = new Level(world_1_A, "A4", new LevelLink2D(level_s_1_A3, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(10, 10, 0, 0), true);
            Level level_s_1_A5 = new Priravia.Layouts.Levels.Level_S_1_A5(world_1_A, "A5", new LevelLink2D(level_s_1_A4, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), true, new LevelScoreSettings(14, 18, 0, 0));
            Level level_s_1_A6 = new Level(world_1_A, "A6", new LevelLink2D(level_s_1_A5, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(6, 9, 0, 0, true), true);
            Level level_s_1_B1 = new Priravia.Layouts.Levels.Level_S_1_B1(world_1_A, "B1", new LevelLink2D(level_s_1_A6, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), true, new LevelScoreSettings(11.5f, 14, 0, 0));
            Level level_s_1_B2 = new Level(world_1_A, "B2", new LevelLink2D(level_s_1_B1, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), true, new LevelScoreSettings(11, 13, 0, 0), true);
            Level level_s_1_B3 = new Level(world_1_A, "B3", new LevelLink2D(level_s_1_B2, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), true, new LevelScoreSettings(27, 33, 0, 0), true);
            Level level_s_1_B4 = new Level(world_1_A, "B4", new LevelLink2D(level_s_1_B3, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(16, 30, 0, 0), true);
            Level level_s_1_B5 = new Priravia.Layouts.Levels.Level_S_1_B5(world_1_A, "B5", new LevelLink2D(level_s_1_B4, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), true, new LevelScoreSettings(19, 23, 0, 0, true));
            Level level_s_1_B6 = new Level(world_1_A, "B6", new LevelLink2D(level_s_1_B5, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(23, 20, 0, 0), true);
            Level level_s_1_B7 = new Priravia.Layouts.Levels.Level_S_1_B7(world_1_A, "B7", new LevelLink2D(level_s_1_B6, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), true, new LevelScoreSettings(33, 27, 0, 0));
            Level level_s_1_B8 = new Level(world_1_A, "B8", new LevelLink2D(level_s_1_B7, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(19, 20, 0, 0), true);
            Level level_s_1_B9 = new Priravia.Layouts.Levels.Level_S_1_B9(world_1_A, "B9", new LevelLink2D(level_s_1_B8, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(28, 46, 0, 0));
            Level level_s_1_B10 = new Level(world_1_A, "B10", new LevelLink2D(level_s_1_B9, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(21, 25, 0, 0), true);
            Level level_s_1_C1 = new Level(world_1_A, "C1", new LevelLink2D(level_s_1_B10, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(16, 29, 0, 0, false, true), true);
            Level level_s_1_C2 = new Level(world_1_A, "C2", new LevelLink2D(level_s_1_C1, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), true, new LevelScoreSettings(27.5f, 38, 0, 0), true);
            Level level_s_1_C3 = new Priravia.Layouts.Levels.Level_S_1_C3(world_1_A, "C3", new LevelLink2D(level_s_1_C2, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(29, 35, 0, 0, true));
            Level level_s_1_C4 = new Level(world_1_A, "C4", new LevelLink2D(level_s_1_C3, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(45.5f, 44, 0, 0), true);
            Level level_s_1_C5 = new Priravia.Layouts.Levels.Level_S_1_C5(world_1_A, "C5", new LevelLink2D(level_s_1_C4, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), true, new LevelScoreSettings(31, 31, 0, 0, false));
            Level level_s_1_C6 = new Level(world_1_A, "C6", new LevelLink2D(level_s_1_C5, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(31, 35, 0, 0, false, true), true);
            Level level_s_1_C7 = new Level(world_1_A, "C7", new LevelLink2D(level_s_1_C6, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(40, 48, 0, 0, true), true);
            Level level_s_1_C8 = new Level(world_1_A, "C8", new LevelLink2D(level_s_1_C7, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(50, 70, 0, 0, false, false), true);
            Level level_s_1_C9 = new Priravia.Layouts.Levels.Level_S_1_C9(world_1_A, "C9", new LevelLink2D(level_s_1_C8, Direction.Right), new SoundSettings("W1Z2", null, "Amb3"), true, new LevelScoreSettings(18, 32, 0, 0));
            Level level_s_1_D = new Priravia.Layouts.Levels.Level_S_1_D(world_1_A, "D", new LevelLink2D(level_s_1_C9, Direction.Right), new SoundSettings("W1Z3", "Zik3", "Amb4", string.Empty, null, null), true, new LevelScoreSettings(75, 115, 0, 0));
            #endregion
            #region World 1 B
            World world_2 = new World(story_s);
            world_2.RegisterZone("A", "GroveOfDespair");
            world_2.RegisterZone("B", "MushroomsJunction");
            world_2.RegisterZone("C", "ForestOfMirrors");
            world_2.RegisterZone("D", "SporesOfAnxiety");
            world_2.RegisterZone("E", "CrossingTree");
            world_2.RegisterZone("F", "RuinsOfWisdom");
            world_2.RegisterZone("G", "AlcoveOfCourage");
            world_2.RegisterZone("H", "PrisonerOfMemory");
            // World 2 continues from the last level of world 1 and splits after B: the C branch
            // goes down-right and the D branch up-right, and both meet at E.
            Level level_s_2_A1 = new Priravia.Layouts.Levels.Level_S_2_A1(world_2, "A1", new LevelLink2D(level_s_1_D, Direction.Right), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(30, 61, 0, 0));
            Level level_s_2_A2 = new Level(world_2, "A2", new LevelLink2D(level_s_2_A1, Direction.Right), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(43, 60, 0, 0), true);
            Level level_s_2_A3 = new Level(world_2, "A3", new LevelLink2D(level_s_2_A2, Direction.Right), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(50, 62, 0, 0), true);
            Level level_s_2_A4 = new Level(world_2, "A4", new LevelLink2D(level_s_2_A3, Direction.Right), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(34, 45, 0, 0, true), true);
            Level level_s_2_B = new Priravia.Layouts.Levels.Level_S_2_B(world_2, "B", new LevelLink2D(level_s_2_A4, Direction.Right), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(32, 34, 0, 0));
            Level level_s_2_C1 = new Priravia.Layouts.Levels.Level_S_2_C1(world_2, "C1", new LevelLink2D(level_s_2_B, Direction.DownRight), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(28, 29, 0, 0));
            Level level_s_2_C2 = new Level(world_2, "C2", new LevelLink2D(level_s_2_C1, Direction.DownRight), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(46, 47, 0, 0), true);
            Level level_s_2_C3 = new Priravia.Layouts.Levels.Level_S_2_C3(world_2, "C3", new LevelLink2D(level_s_2_C2, Direction.DownRight), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(42, 41, 0, 0, true), true);
            Level level_s_2_C4 = new Level(world_2, "C4", new LevelLink2D(level_s_2_C3, Direction.Right), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(42, 38, 0, 0), true);
            Level level_s_2_C5 = new Level(world_2, "C5", new LevelLink2D(level_s_2_C4, Direction.UpRight), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(70, 90, 0, 0), true);
            Level level_s_2_C6 = new Level(world_2, "C6", new LevelLink2D(level_s_2_C5, Direction.UpRight), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(40, 70, 0, 0), true);
            Level level_s_2_D1 = new Priravia.Layouts.Levels.Level_S_2_D1(world_2, "D1", new LevelLink2D(level_s_2_B, Direction.UpRight), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(23, 27, 0, 0));
            Level level_s_2_D2 = new Level(world_2, "D2", new LevelLink2D(level_s_2_D1, Direction.UpRight), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(41, 43, 0, 0), true);
            Level level_s_2_D3 = new Level(world_2, "D3", new LevelLink2D(level_s_2_D2, Direction.UpRight), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(32, 40, 0, 0, true), true);
            Level level_s_2_D4 = new Level(world_2, "D4", new LevelLink2D(level_s_2_D3, Direction.Right), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(75, 110, 0, 0, false, true), true);
            Level level_s_2_D5 = new Level(world_2, "D5", new LevelLink2D(level_s_2_D4, Direction.DownRight), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(70, 95, 0, 0), true);
            Level level_s_2_D6 = new Level(world_2, "D6", new LevelLink2D(level_s_2_D5, Direction.DownRight), new SoundSettings("W2Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(70, 78, 0, 0), true);
			// E is built with two predecessor links, the ends of the C and D branches.
			Level level_s_2_E = new Priravia.Layouts.Levels.Level_S_2_E(world_2, "E", new LevelLink2D(level_s_2_C6, Direction.UpRight), new LevelLink2D(level_s_2_D6, Direction.DownRight), new SoundSettings("W2Z1", null, "Amb3"), false, new LevelScoreSettings(1, 1, 0, 0));
            // From E, the F branch goes down, the G branch goes up and H goes right.
            Level level_s_2_F1 = new Level(world_2, "F1", new LevelLink2D(level_s_2_E, Direction.Down), new SoundSettings("W2Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(65, 85, 0, 0, false, true), true);
            Level level_s_2_F2 = new Priravia.Layouts.Levels.Level_S_2_F2(world_2, "F2", new LevelLink2D(level_s_2_F1, Direction.Down), new SoundSettings("W2Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(90, 120, 0, 0), true);
            Level level_s_2_F3 = new Priravia.Layouts.Levels.Level_S_2_F3(world_2, "F3", new LevelLink2D(level_s_2_F2, Direction.Down), new SoundSettings("W2Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(100, 115, 0, 0, true));
            Level level_s_2_F4 = new Level(world_2, "F4", new LevelLink2D(level_s_2_F3, Direction.Down), new SoundSettings("W2Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(150, 182, 0, 0), true);
            Level level_s_2_G1 = new Level(world_2, "G1", new LevelLink2D(level_s_2_E, Direction.Up), new SoundSettings("W2Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(53, 51, 0, 0), true);
            Level level_s_2_G2 = new Level(world_2, "G2", new LevelLink2D(level_s_2_G1, Direction.Up), new SoundSettings("W2Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(35, 41, 0, 0), true);
            Level level_s_2_G3 = new Level(world_2, "G3", new LevelLink2D(level_s_2_G2, Direction.Up), new SoundSettings("W2Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(46, 37, 0, 0, true), true);
            Level level_s_2_G4 = new Level(world_2, "G4", new LevelLink2D(level_s_2_G3, Direction.Up), new SoundSettings("W2Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(42, 40, 0, 0), true);
            Level level_s_2_H = new Priravia.Layouts.Levels.Level_S_2_H(world_2, "H", new LevelLink2D(level_s_2_E, Direction.Right), new SoundSettings("W2Z3", "Zik3", "Amb4", string.Empty, null, null), false, new LevelScoreSettings(165, 165, 0, 0));
            // F4 and G4 are created after E because they chain from it, so they can become E's
            // predecessors only here. The three AddNavigation calls add explicit moves between
            // branch ends on top of the generated navigation.
            level_s_2_E.AddPreviousLevels(new LevelLink2D(level_s_2_F4), new LevelLink2D(level_s_2_G4));
            level_s_2_C6.AddNavigation(Direction.Up, level_s_2_D6);
            level_s_2_D6.AddNavigation(Direction.Down, level_s_2_C6);
            level_s_2_E.AddNavigation(Direction.Left, level_s_2_D6);
            #endregion
            #region World 1 C
            World world_3 = new World(story_s);
            world_3.RegisterZone("A", "DepthsOfDarkness");
            world_3.RegisterZone("B", "TrailOfTears");
            world_3.RegisterZone("C", "BuriedHope");
            world_3.RegisterZone("D", "PathOfGrief");
            world_3.RegisterZone("E", "RealmOfShadows");
            world_3.RegisterZone("F", "StygianLands");
            world_3.RegisterZone("G", "KingOfRemembrances");
            // World 3 starts from world 2's H. Branches fan out from A1, A2, A3 and E1, and G
            // leaves A1 down-right.
            Level level_s_3_A1 = new Priravia.Layouts.Levels.Level_S_3_A1(world_3, "A1", new LevelLink2D(level_s_2_H, Direction.Right), new SoundSettings("W3Z1", null, "Amb3", "b"), false, new LevelScoreSettings(2, 2, 0, 0));
            Level level_s_3_A2 = new Priravia.Layouts.Levels.Level_S_3_A2(world_3, "A2", new LevelLink2D(level_s_3_A1, Direction.Up), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(42, 56, 0, 0));
            Level level_s_3_A3 = new Level(world_3, "A3", new LevelLink2D(level_s_3_A2, Direction.Right), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(52, 64, 0, 0), true);
            Level level_s_3_A4 = new Level(world_3, "A4", new LevelLink2D(level_s_3_A3, Direction.Right), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(40, 48, 0, 0), true);
            Level level_s_3_A5 = new Priravia.Layouts.Levels.Level_S_3_A5(world_3, "A5", new LevelLink2D(level_s_3_A4, Direction.DownRight), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(72, 70, 0, 0));
            Level level_s_3_A6 = new Level(world_3, "A6", new LevelLink2D(level_s_3_A5, Direction.DownRight), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(41, 47, 0, 0), true);
            Level level_s_3_A7 = new Priravia.Layouts.Levels.Level_S_3_A7(world_3, "A7", new LevelLink2D(level_s_3_A6, Direction.DownRight), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(51, 56, 0, 0));
            Level level_s_3_B1 = new Priravia.Layouts.Levels.Level_S_3_B1(world_3, "B1", new LevelLink2D(level_s_3_A2, Direction.Up), new SoundSettings("W3Z1", "Zik1", "Amb1", "a"), false, new LevelScoreSettings(27, 30, 0, 0));
            Level level_s_3_B2 = new Level(world_3, "B2", new LevelLink2D(level_s_3_B1, Direction.Up), new SoundSettings("W3Z1", "Zik1", "Amb1", "a"), false, new LevelScoreSettings(48, 75, 0, 0), true);
            Level level_s_3_B3 = new Level(world_3, "B3", new LevelLink2D(level_s_3_B2, Direction.Up), new SoundSettings("W3Z1", "Zik1", "Amb1", "a"), false, new LevelScoreSettings(65, 65, 0, 0), true);
            Level level_s_3_B4 = new Level(world_3, "B4", new LevelLink2D(level_s_3_B3, Direction.Up), new SoundSettings("W3Z1", "Zik1", "Amb1", "a"), false, new LevelScoreSettings(28, 32, 0, 0, true), true);
            Level level_s_3_B5 = new Level(world_3, "B5", new LevelLink2D(level_s_3_B4, Direction.Up), new SoundSettings("W3Z1", "Zik1", "Amb1", "a"), false, new LevelScoreSettings(130, 190, 0, 0, false, true), true);
            Level level_s_3_B6 = new Priravia.Layouts.Levels.Level_S_3_B6(world_3, "B6", new LevelLink2D(level_s_3_B5, Direction.Up), new SoundSettings("W3Z1", "Zik1", "Amb1", "a"), false, new LevelScoreSettings(110, 110, 0, 0));
            Level level_s_3_B7 = new Priravia.Layouts.Levels.LevelWithTorch(world_3, "B7", new LevelLink2D(level_s_3_B6, Direction.Up), new SoundSettings("W3Z1", "Zik1", "Amb1", "a"), false, new LevelScoreSettings(90, 110, 0, 0, true));
            Level level_s_3_C = new Priravia.Layouts.Levels.LevelWithTorch(world_3, "C", new LevelLink2D(level_s_3_B3, Direction.UpLeft), new SoundSettings("W3Z1", "Zik1", "Amb1", "a"), false, new LevelScoreSettings(110, 110, 0, 0, true));
            Level level_s_3_D1 = new Level(world_3, "D1", new LevelLink2D(level_s_3_A4, Direction.UpRight), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(45, 51, 0, 0), true);
            Level level_s_3_D2 = new Level(world_3, "D2", new LevelLink2D(level_s_3_D1, Direction.UpRight), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(60, 70, 0, 0, true, true), true);
            Level level_s_3_D3 = new Priravia.Layouts.Levels.Level_S_3_D3(world_3, "D3", new LevelLink2D(level_s_3_D2, Direction.Right), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(51, 55, 0, 0));
            Level level_s_3_D4 = new Level(world_3, "D4", new LevelLink2D(level_s_3_D3, Direction.DownRight), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(80, 90, 0, 0), true);
            Level level_s_3_D5 = new Priravia.Layouts.Levels.LevelWithTorch(world_3, "D5", new LevelLink2D(level_s_3_D4, Direction.DownRight), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(90, 85, 0, 0));
            Level level_s_3_E1 = new Priravia.Layouts.Levels.Level_S_3_E1(world_3, "E1", new LevelLink2D(level_s_3_D3, Direction.Up), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(42, 48, 0, 0));
            Level level_s_3_E2 = new Level(world_3, "E2", new LevelLink2D(level_s_3_E1, Direction.Right), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(64, 65, 0, 0), true);
            Level level_s_3_E3 = new Priravia.Layouts.Levels.LevelWithTorch(world_3, "E3", new LevelLink2D(level_s_3_E2, Direction.UpRight), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(45, 46, 0, 0));
            Level level_s_3_F1 = new Priravia.Layouts.Levels.Level_S_3_F1(world_3, "F1", new LevelLink2D(level_s_3_E1, Direction.Up), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(60, 85, 0, 0));
            Level level_s_3_F2 = new Priravia.Layouts.Levels.LevelWithTorch(world_3, "F2", new LevelLink2D(level_s_3_F1, Direction.UpLeft), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(70, 70, 0, 0, true));
            Level level_s_3_G = new Priravia.Layouts.Levels.Level_S_3_G(world_3, "G", new LevelLink2D(level_s_3_A1, Direction.DownRight), new SoundSettings("W3Z3", "Zik3", "Amb4", "c", null, null), false, new LevelScoreSettings(215, 340, 0, 0));
            // Gb, Gc, Gd and Ge each link to G with no direction, so G is their predecessor.
            Level level_s_3_Gb = new Priravia.Layouts.Levels.SoloBoss3PartLevel(world_3, "Gb", new LevelLink2D(level_s_3_G), new SoundSettings("W3Z3", "Zik3", "Amb5", "c"), false, new LevelScoreSettings(0, 0, 0, 0));
            Level level_s_3_Gc = new Priravia.Layouts.Levels.SoloBoss3PartLevel(world_3, "Gc", new LevelLink2D(level_s_3_G), new SoundSettings("W3Z3", "Zik3", "Amb5", "c"), false, new LevelScoreSettings(0, 0, 0, 0));
            Level level_s_3_Gd = new Priravia.Layouts.Levels.SoloBoss3PartLevel(world_3, "Gd", new LevelLink2D(level_s_3_G), new SoundSettings("XW3Z3", "Zik3", "Amb5", "c"), false, new LevelScoreSettings(0, 0, 0, 0));
            Level level_s_3_Ge = new Priravia.Layouts.Levels.Level_S_3_Ge(world_3, "Ge", new LevelLink2D(level_s_3_G), new SoundSettings("W3Z3", "Zik3", null, "c"), false, new LevelScoreSettings(0, 0, 0, 0));
            // A1 is created before any branch end exists, so the six branch ends are attached as
            // its predecessors here.
            level_s_3_A1.AddPreviousLevels(new LevelLink2D(level_s_3_A7),
                new LevelLink2D(level_s_3_B7),
                new LevelLink2D(level_s_3_C),
                new LevelLink2D(level_s_3_D5),
                new LevelLink2D(level_s_3_E3),
                new LevelLink2D(level_s_3_F2)
            );
            // G also takes Gb, Gc and Gd as predecessors, so those links run both ways; Ge is not
            // added.
            level_s_3_G.AddPreviousLevels(new LevelLink2D(level_s_3_Gb), new LevelLink2D(level_s_3_Gc), new LevelLink2D(level_s_3_Gd));
            #endregion
            #region World 1 D
            World world_4 = new World(story_s);
            world_4.RegisterZone("A", "AbyssOfWrath");
            world_4.RegisterZone("B", "LivingDepths");
            world_4.RegisterZone("C", "IrradiatedHollow");
            world_4.RegisterZone("D", "ForgottenRifts");
            world_4.RegisterZone("E", "TheRoadToHell");
            world_4.RegisterZone("F", "CalcinedCave");
            world_4.RegisterZone("G", "NostalgicHell");
            // World 4 opens with two links, one from Ge with no direction and one from G going
            // down. A1 to A4 form a row going right, each with a branch below it (B, C, D, E). The
            // last level of each branch is added back as the hub's predecessor at the end of this
            // region, F leaves A4 to the right, and G follows F.
            Level level_s_4_A1 = new Priravia.Layouts.Levels.Level_S_4_A1(world_4, "A1", new LevelLink2D(level_s_3_Ge), new LevelLink2D(level_s_3_G, Direction.Down), new SoundSettings("W4Z4", null, "Amb3"), false, new LevelScoreSettings(3, 3, 0, 0));
            Level level_s_4_B1 = new Level(world_4, "B1", new LevelLink2D(level_s_4_A1, Direction.Down), new SoundSettings("W4Z2", "Zik2", "Amb1"), false, new LevelScoreSettings(18, 37, 0, 0, true), true);
            Level level_s_4_B2 = new Level(world_4, "B2", new LevelLink2D(level_s_4_B1, Direction.DownLeft), new SoundSettings("W4Z2", "Zik2", "Amb1"), false, new LevelScoreSettings(70, 100, 0, 0), true);
            Level level_s_4_B3 = new Level(world_4, "B3", new LevelLink2D(level_s_4_B2, Direction.DownRight), new SoundSettings("W4Z2", "Zik2", "Amb1"), false, new LevelScoreSettings(65, 60, 0, 0), true);
            Level level_s_4_B4 = new Level(world_4, "B4", new LevelLink2D(level_s_4_B3, Direction.DownLeft), new SoundSettings("W4Z2", "Zik2", "Amb1"), false, new LevelScoreSettings(70, 70, 0, 0, false, true), true);
            Level level_s_4_B5 = new Level(world_4, "B5", new LevelLink2D(level_s_4_B4, Direction.DownRight), new SoundSettings("W4Z2", "Zik2", "Amb1"), false, new LevelScoreSettings(90, 78, 0, 0), true);
            Level level_s_4_A2 = new Priravia.Layouts.Levels.LevelWithBigPortal(world_4, "A2", new LevelLink2D(level_s_4_A1, Direction.Right), new SoundSettings("W4Z1", null, "Amb1"), false, new LevelScoreSettings(2, 2, 0, 0));
            Level level_s_4_C1 = new Level(world_4, "C1", new LevelLink2D(level_s_4_A2, Direction.Down), new SoundSettings("W4Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(61, 90, 0, 0, true), true);
            Level level_s_4_C2 = new Level(world_4, "C2", new LevelLink2D(level_s_4_C1, Direction.DownRight), new SoundSettings("W4Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(90, 110, 0, 0), true);
            Level level_s_4_C3 = new Level(world_4, "C3", new LevelLink2D(level_s_4_C2, Direction.DownLeft), new SoundSettings("W4Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(102, 85, 0, 0), true);
            Level level_s_4_C4 = new Level(world_4, "C4", new LevelLink2D(level_s_4_C3, Direction.DownRight), new SoundSettings("W4Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(75, 80, 0, 0, true), true);
            Level level_s_4_C5 = new Level(world_4, "C5", new LevelLink2D(level_s_4_C4, Direction.DownLeft), new SoundSettings("W4Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(130, 130, 0, 0), true);
            Level level_s_4_A3 = new Priravia.Layouts.Levels.LevelWithBigPortal(world_4, "A3", new LevelLink2D(level_s_4_A2, Direction.Right), new SoundSettings("W4Z1", "Zik1", "Amb2"), false, new LevelScoreSettings(3, 3, 0, 0));
            Level level_s_4_D1 = new Level(world_4, "D1", new LevelLink2D(level_s_4_A3, Direction.Down), new SoundSettings("W4Z1", "Zik1", "Amb2"), false, new LevelScoreSettings(38, 60, 0, 0, true), true);
            Level level_s_4_D2 = new Level(world_4, "D2", new LevelLink2D(level_s_4_D1, Direction.DownRight), new SoundSettings("W4Z1", "Zik1", "Amb2"), false, new LevelScoreSettings(43, 43, 0, 0), true);
            Level level_s_4_D3 = new Level(world_4, "D3", new LevelLink2D(level_s_4_D2, Direction.DownRight), new SoundSettings("W4Z1", "Zik1", "Amb2"), false, new LevelScoreSettings(70, 65, 0, 0), true);
            Level level_s_4_D4 = new Level(world_4, "D4", new LevelLink2D(level_s_4_D3, Direction.DownRight), new SoundSettings("W4Z1", "Zik1", "Amb2"), false, new LevelScoreSettings(90, 78, 0, 0, true), true);
            Level level_s_4_D5 = new Level(world_4, "D5", new LevelLink2D(level_s_4_D4, Direction.DownLeft), new SoundSettings("W4Z1", "Zik1", "Amb2"), false, new LevelScoreSettings(60, 63, 0, 0), true);
            Level level_s_4_A4 = new Priravia.Layouts.Levels.LevelWithBigPortal(world_4, "A4", new LevelLink2D(level_s_4_A3, Direction.Right), new SoundSettings("W4Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(2, 2, 0, 0));
            Level level_s_4_E1 = new Level(world_4, "E1", new LevelLink2D(level_s_4_A4, Direction.Down), new SoundSettings("W4Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(50, 55, 0, 0, true), true);
            Level level_s_4_E2 = new Level(world_4, "E2", new LevelLink2D(level_s_4_E1, Direction.DownRight), new SoundSettings("W4Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(90, 90, 0, 0), true);
            Level level_s_4_E3 = new Level(world_4, "E3", new LevelLink2D(level_s_4_E2, Direction.DownRight), new SoundSettings("W4Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(60, 60, 0, 0), true);
            Level level_s_4_E4 = new Level(world_4, "E4", new LevelLink2D(level_s_4_E3, Direction.DownRight), new SoundSettings("W4Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(55, 55, 0, 0), true);
            Level level_s_4_E5 = new Level(world_4, "E5", new LevelLink2D(level_s_4_E4, Direction.DownRight), new SoundSettings("W4Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(120, 150, 0, 0), true);
            Level level_s_4_F = new Priravia.Layouts.Levels.Level_S_4_F(world_4, "F", new LevelLink2D(level_s_4_A4, Direction.Right), new SoundSettings("W4Z3", null, "Amb4"), false, new LevelScoreSettings(120, 120, 0, 0, false, true));
            Level level_s_4_G = new Priravia.Layouts.Levels.Level_S_4_G(world_4, "G", new LevelLink2D(level_s_4_F, Direction.UpRight), new SoundSettings("W4Z4", "Zik4", "Amb5", string.Empty, null, null), false, new LevelScoreSettings(375, 600, 0, 0));
            // Each hub gets the end of its own branch as an extra predecessor; those ends did not
            // exist when the hubs were created.
            level_s_4_A1.AddPreviousLevels(new LevelLink2D(level_s_4_B5));
            level_s_4_A2.AddPreviousLevels(new LevelLink2D(level_s_4_C5));
            level_s_4_A3.AddPreviousLevels(new LevelLink2D(level_s_4_D5));
            level_s_4_A4.AddPreviousLevels(new LevelLink2D(level_s_4_E5));
            #endregion
            #endregion

            #region Story M
            // Co-op story, added second, so index 1 is co-op. Its four worlds reuse zone names
            // from the solo story and are single chains going right.
            Story story_m = new Story(true);
            stories.Add(story_m);

            World world_5 = new World(story_m);
            world_5.RegisterZone("A", "WayOfAwakening");
            world_5.RegisterZone("B", "ShadowGrowthPath");
            world_5.RegisterZone("C", "SunkenGears");
            world_5.RegisterZone("D", "EyeOfThePast");
            // This level takes no link, so it is the co-op story's starting level.
            Level level_m_1_A1 = new Priravia.Layouts.Levels.Level_M_1_A1(world_5, "A1", new SoundSettings("W1Z1", "Zik1", "Amb1"), true, new LevelScoreSettings(3, 5, 0, 0));
            Level level_m_1_A2 = new Level(world_5, "A2", new LevelLink2D(level_m_1_A1, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(10, 9, 0, 0), true);
            Level level_m_1_A3 = new Priravia.Layouts.Levels.Level_M_1_A3(world_5, "A3", new LevelLink2D(level_m_1_A2, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), true, new LevelScoreSettings(6, 7, 0, 0));
            Level level_m_1_A4 = new Level(world_5, "A4", new LevelLink2D(level_m_1_A3, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), true, new LevelScoreSettings(12, 14, 0, 0), true);
            Level level_m_1_A5 = new Level(world_5, "A5", new LevelLink2D(level_m_1_A4, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), true, new LevelScoreSettings(23, 27, 0, 0), true);
            Level level_m_1_B1 = new Level(world_5, "B1", new LevelLink2D(level_m_1_A5, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), true, new LevelScoreSettings(25, 30, 0, 0), true);
            Level level_m_1_B2 = new Level(world_5, "B2", new LevelLink2D(level_m_1_B1, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(21, 23, 0, 0), true);
            Level level_m_1_B3 = new Level(world_5, "B3", new LevelLink2D(level_m_1_B2, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), true, new LevelScoreSettings(20, 22, 0, 0), true);
            Level level_m_1_C1 = new Level(world_5, "C1", new LevelLink2D(level_m_1_B3, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), true, new LevelScoreSettings(19, 23, 0, 0), true);
            Level level_m_1_C2 = new Level(world_5, "C2", new LevelLink2D(level_m_1_C1, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(37, 38, 0, 0), true);
            Level level_m_1_C3 = new Level(world_5, "C3", new LevelLink2D(level_m_1_C2, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(19, 22, 0, 0), true);
            Level level_m_1_C4 = new Level(world_5, "C4", new LevelLink2D(level_m_1_C3, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(50, 86, 0, 0), true);
            Level level_m_1_C5 = new Priravia.Layouts.Levels.BossGateLevel(world_5, "C5", new LevelLink2D(level_m_1_C4, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(17, 25, 0, 0));

            World world_6 = new World(story_m);
            world_6.RegisterZone("A", "GroveOfDespair");
            world_6.RegisterZone("B", "ForestOfMirrors");
            world_6.RegisterZone("C", "SporesOfAnxiety");
            world_6.RegisterZone("D", "RuinsOfWisdom");
            world_6.RegisterZone("E", "AlcoveOfCourage");
            world_6.RegisterZone("F", "PrisonerOfMemory");
            // Each co-op world starts from the last level of the previous world.
            Level level_m_2_A1 = new Priravia.Layouts.Levels.Level_M_2_A1(world_6, "A1", new LevelLink2D(level_m_1_C5, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(50, 63, 0, 0));
            Level level_m_2_A2 = new Level(world_6, "A2", new LevelLink2D(level_m_2_A1, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(41, 50, 0, 0), true);
            Level level_m_2_A3 = new Level(world_6, "A3", new LevelLink2D(level_m_2_A2, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(37, 50, 0, 0), true);
            Level level_m_2_B1 = new Priravia.Layouts.Levels.Level_M_2_B1(world_6, "B1", new LevelLink2D(level_m_2_A3, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(33, 35, 0, 0));
            Level level_m_2_B2 = new Level(world_6, "B2", new LevelLink2D(level_m_2_B1, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(31, 42, 0, 0), true);
            Level level_m_2_B3 = new Level(world_6, "B3", new LevelLink2D(level_m_2_B2, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(42, 55, 0, 0), true);
            Level level_m_2_C1 = new Level(world_6, "C1", new LevelLink2D(level_m_2_B3, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(16, 20, 0, 0), true);
            Level level_m_2_C2 = new Level(world_6, "C2", new LevelLink2D(level_m_2_C1, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(35, 35, 0, 0), true);
            Level level_m_2_C3 = new Level(world_6, "C3", new LevelLink2D(level_m_2_C2, Direction.Right), new SoundSettings("W1Z1", "Zik1", "Amb1"), false, new LevelScoreSettings(71, 105, 0, 0), true);
            Level level_m_2_D1 = new Level(world_6, "D1", new LevelLink2D(level_m_2_C3, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(120, 130, 0, 0), true);
            Level level_m_2_D2 = new Level(world_6, "D2", new LevelLink2D(level_m_2_D1, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(78, 89, 0, 0), true);
            Level level_m_2_E1 = new Level(world_6, "E1", new LevelLink2D(level_m_2_D2, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(46, 43, 0, 0), true);
            Level level_m_2_E2 = new Level(world_6, "E2", new LevelLink2D(level_m_2_E1, Direction.Right), new SoundSettings("W1Z2", "Zik2", "Amb2"), false, new LevelScoreSettings(48, 42, 0, 0), true);

            World world_7 = new World(story_m);
            world_7.RegisterZone("A", "TrailOfTears");
            world_7.RegisterZone("B", "DepthsOfDarkness");
            world_7.RegisterZone("C", "KingOfRemembrances");
            Level level_m_3_A1 = new Priravia.Layouts.Levels.Level_M_3_A1(world_7, "A1", new LevelLink2D(level_m_2_E2, Direction.Right), new SoundSettings("W3Z1", "Zik1", "Amb1", "a"), false, new LevelScoreSettings(66, 65, 0, 0));
            Level level_m_3_A2 = new Level(world_7, "A2", new LevelLink2D(level_m_3_A1, Direction.Right), new SoundSettings("W3Z1", "Zik1", "Amb1", "a"), false, new LevelScoreSettings(80, 97, 0, 0), true);
            Level level_m_3_A3 = new Level(world_7, "A3", new LevelLink2D(level_m_3_A2, Direction.Right), new SoundSettings("W3Z1", "Zik1", "Amb1", "a"), false, new LevelScoreSettings(85, 90, 0, 0), true);
            Level level_m_3_A4 = new Level(world_7, "A4", new LevelLink2D(level_m_3_A3, Direction.Right), new SoundSettings("W3Z1", "Zik1", "Amb1", "a"), false, new LevelScoreSettings(85, 86, 0, 0), true);

            Level level_m_3_B1 = new Priravia.Layouts.Levels.Level_M_3_B1(world_7, "B1", new LevelLink2D(level_m_3_A4, Direction.Right), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(32, 38, 0, 0));
            Level level_m_3_B2 = new Level(world_7, "B2", new LevelLink2D(level_m_3_B1, Direction.Right), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(54, 54, 0, 0), true);
            Level level_m_3_B3 = new Level(world_7, "B3", new LevelLink2D(level_m_3_B2, Direction.Right), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(60, 67, 0, 0), true);
            Level level_m_3_B4 = new Level(world_7, "B4", new LevelLink2D(level_m_3_B3, Direction.Right), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(53, 50, 0, 0), true);
            Level level_m_3_B5 = new Level(world_7, "B5", new LevelLink2D(level_m_3_B4, Direction.Right), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(78, 65, 0, 0), true);
            Level level_m_3_B6 = new Level(world_7, "B6", new LevelLink2D(level_m_3_B5, Direction.Right), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(53, 52, 0, 0), true);
            Level level_m_3_B7 = new Priravia.Layouts.Levels.Level_M_3_B7(world_7, "B7", new LevelLink2D(level_m_3_B6, Direction.Right), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(52, 60, 0, 0));
            Level level_m_3_B8 = new Level(world_7, "B8", new LevelLink2D(level_m_3_B7, Direction.Right), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(70, 73, 0, 0), true);
            Level level_m_3_B9 = new Level(world_7, "B9", new LevelLink2D(level_m_3_B8, Direction.Right), new SoundSettings("W3Z2", "Zik2", "Amb2", "b"), false, new LevelScoreSettings(130, 103, 0, 0), true);

            World world_8 = new World(story_m);
            world_8.RegisterZone("A", "AbyssOfWrath");
            world_8.RegisterZone("B", "IrradiatedHollow");
            world_8.RegisterZone("C", "ForgottenRifts");
            world_8.RegisterZone("D", "CalcinedCave");
            world_8.RegisterZone("E", "NostalgicHell");
            Level level_m_4_A1 = new Priravia.Layouts.Levels.Level_M_4_A1(world_8, "A1", new LevelLink2D(level_m_3_B9, Direction.Right), new SoundSettings("W4Z2", "Zik2", "Amb1"), false, new LevelScoreSettings(60, 75, 0, 0));
            Level level_m_4_A2 = new Level(world_8, "A2", new LevelLink2D(level_m_4_A1, Direction.Right), new SoundSettings("W4Z2", "Zik2", "Amb1"), false, new LevelScoreSettings(110, 102, 0, 0), true);
            Level level_m_4_A3 = new Level(world_8, "A3", new LevelLink2D(level_m_4_A2, Direction.Right), new SoundSettings("W4Z2", "Zik2", "Amb1"), false, new LevelScoreSettings(70, 85, 0, 0), true);
            Level level_m_4_B1 = new Level(world_8, "B1", new LevelLink2D(level_m_4_A3, Direction.Right), new SoundSettings("W4Z1", "Zik1", "Amb2"), false, new LevelScoreSettings(95, 125, 0, 0), true);
            Level level_m_4_B2 = new Level(world_8, "B2", new LevelLink2D(level_m_4_B1, Direction.Right), new SoundSettings("W4Z1", "Zik1", "Amb2"), false, new LevelScoreSettings(90, 78, 0, 0), true);
            Level level_m_4_B3 = new Level(world_8, "B3", new LevelLink2D(level_m_4_B2, Direction.Right), new SoundSettings("XW4Z1", "Zik1", "Amb2"), false, new LevelScoreSettings(78, 90, 0, 0), true);
            Level level_m_4_C1 = new Level(world_8, "C1", new LevelLink2D(level_m_4_B3, Direction.Right), new SoundSettings("W4Z1", "Zik1", "Amb2"), false, new LevelScoreSettings(45, 48, 0, 0), true);
            Level level_m_4_C2 = new Level(world_8, "C2", new LevelLink2D(level_m_4_C1, Direction.Right), new SoundSettings("W4Z1", "Zik1", "Amb2"), false, new LevelScoreSettings(35, 37, 0, 0), true);
            Level level_m_4_C3 = new Level(world_8, "C3", new LevelLink2D(level_m_4_C2, Direction.Right), new SoundSettings("W4Z1", "Zik1", "Amb2"), false, new LevelScoreSettings(78, 69, 0, 0), true);
            Level level_m_4_C4 = new Level(world_8, "C4", new LevelLink2D(level_m_4_C3, Direction.Right), new SoundSettings("W4Z2", "Zik2", "Amb1"), false, new LevelScoreSettings(75, 77, 0, 0), true);
            Level level_m_4_C5 = new Level(world_8, "C5", new LevelLink2D(level_m_4_C4, Direction.Right), new SoundSettings("W4Z2", "Zik2", "Amb1"), false, new LevelScoreSettings(90, 75, 0, 0), true);
            Level level_m_4_C6 = new Level(world_8, "C6", new LevelLink2D(level_m_4_C5, Direction.Right), new SoundSettings("W4Z2", "Zik2", "Amb1"), false, new LevelScoreSettings(75, 88, 0, 0), true);
            Level level_m_4_D = new Priravia.Layouts.Levels.Level_M_4_D(world_8, "D", new LevelLink2D(level_m_4_C6, Direction.Right), new SoundSettings("W4Z3", null, "Amb4"), false, new LevelScoreSettings(108, 108, 0, 0));
            #endregion

            // Add navigation
            foreach (Story story in stories) {
                foreach (World world in story.Worlds) {
                    foreach (Level level in world.Levels) {
                        // Runs after every level, every late predecessor and every explicit
                        // AddNavigation entry is in place; calling it earlier would run it before
                        // those links exist.
                        level.GenerateImplicitNavigation();
                    }
                }
            }
        }
        #endregion Level creation

        /// <summary>
        /// Adds each direction in direction1 as a move from level1 to level2, and each direction in
        /// direction2 as a move back. Example: passing {Right} and {Left} links two levels both
        /// ways; an empty array adds nothing on that side.
        /// </summary>
        private void AddNavigation(Level level1, Level level2, Direction[] direction1, Direction[] direction2) {
            foreach (Direction direction in direction1) {
                level1.AddNavigation(direction, level2);
            }
            foreach (Direction direction in direction2) {
                level2.AddNavigation(direction, level1);
            }
        }
    }
}
