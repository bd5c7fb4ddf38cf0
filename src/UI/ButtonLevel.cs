/*
 * A level marker on the level-selection map. Init places the parent object at the level's
 * position, attaches and initializes a ButtonLevelPreview on the tagged preview child, picks the
 * sprite state from the level's save data, then colors and spawns the tagged particles. Selecting
 * the marker shows the preview and notifies the current LevelSelection layout; clicking it again
 * while selected hands the click to the preview, and unselecting hides the preview.
 */
namespace Priravia.UI
{
    using UnityEngine.EventSystems;
    using UnityEngine;

    using Priravia.Behaviours.Simple;
    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;

    using Priravia.Layouts.Menus;
    using Priravia.Engine.Save;
    using Priravia.Behaviours.Variation;
    using Behaviours.Fading;

    public class ButtonLevel : SelectableButton
    {
        public const string OBJECT_NAME = "Images/UI/Buttons/Level/ButtonLevel";
        public const string DEFAULT = "Default";
        public const string HALF_COMPLETE = "HalfComplete";
        public const string COMPLETE = "Complete";
        public const string PERFECT = "Perfect";
        public const string BOSS = "Boss";
        public const string BOSS_CLEARED = "BossCleared";

        /// <summary>
        /// Square sprite sizes in world units; boss markers use the larger one.
        /// </summary>
        private const float NORMAL_SIZE = 1.3125f;
        private const float BOSS_SIZE = 2.275f;

        public Level Level { get; private set; }
        private ButtonLevelPreview buttonLevelPreview;
        private SpriteControllerSimple spriteController;
        
        /// <summary>
        /// Passes false so pointer hover never selects the marker; only clicks and navigation do.
        /// </summary>
        public ButtonLevel() : base(false) { }

        protected sealed override void Awake()
        {
            // World-space sprite with all six state animations, driven by CurrentAnimation; Init
            // may enlarge it for boss levels.
            spriteController = new SpriteControllerSimple(new SpriteUpdaterWorld(gameObject), new SpriteControllerInfo(OBJECT_NAME, new Vector2(NORMAL_SIZE, NORMAL_SIZE), DEFAULT, HALF_COMPLETE, COMPLETE, PERFECT, BOSS, BOSS_CLEARED), CurrentAnimation);
        }

        public void Init(Level level, Color color)
        {
            // Link level
            this.Level = level;

            var parent = transform.parent;

            // Set position
            parent.SetGlobalPosition2D(Level.Position);
            parent.GetComponent<HorizontalVariation>().ResetVariation(false, false);
            parent.GetComponent<VerticalVariation>().ResetVariation(false, false);

            // Init preview
            var child = parent.GetChildWithTag("PreviewChild");
            buttonLevelPreview = child.gameObject.AddComponent<ButtonLevelPreview>();
            buttonLevelPreview.Init(Level);

            // Init particles and animation
            var particles = parent.GetChildWithTag("ParticlesChild").GetComponent<SpawnInAreaWithColor>();
            var data = Level.SaveData;

            // Boss levels get the larger size, a cleared or uncleared boss state, and doubled
            // particle count and spawn zone; other levels change animation only when complete,
            // leaving the current one untouched otherwise.
            if (Level.IsBossLevel)
            {
                spriteController.Size = new Vector2(BOSS_SIZE, BOSS_SIZE);
                CurrentAnimation.Value = data.complete ? BOSS_CLEARED : BOSS;
                particles.Count *= 2;
                particles.SpawnZoneSize *= 2;
            }
            else if (data.complete)
            {
                // Nested choice: complete with all portals explored and perfect gives Perfect, all
                // explored but not perfect gives Complete, and any unexplored portal gives
                // HalfComplete.
                CurrentAnimation.Value = Level.AllPortalsExplored() ?
                    data.Perfect ? PERFECT : COMPLETE : HALF_COMPLETE;
            }

            gameObject.GetComponent<SizeVariation>().ResetVariation(false, false);

            // Init particles
            particles.color = color;
            particles.Spawn();
        }

        #region Selection methods

        /// <summary>
        /// A first click only selects the marker, done by SelectableButton before this hook; a
        /// click on an already selected marker opens the level through the preview.
        /// </summary>
        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            if (alreadySelected)
            {
                buttonLevelPreview.OnClick();
            }
        }

        protected sealed override void OnUnselected()
        {
            buttonLevelPreview.LevelUnselected();
        }

        protected sealed override void OnSelected()
        {
            // Requires the current layout to be a LevelSelection, since the result of the as-cast
            // is called directly.
            buttonLevelPreview.LevelSelected();
            (Singleton<GameEngine>.Instance.CurrentLayout as LevelSelection).LevelSelected(this);
        }

        #endregion

        /// <summary>
        /// Recomputes the state after save data changes with the same rules as Init, but also
        /// resets incomplete non-boss levels to Default; size and particles are left as they are.
        /// </summary>
        public void UpdateLevelState()
        {
            var data = Level.SaveData;
            if (Level.IsBossLevel)
            {
                CurrentAnimation.Value = data.complete ? BOSS_CLEARED : BOSS;
            }
            else if (data.complete)
            {
                CurrentAnimation.Value = Level.AllPortalsExplored() ?
                    data.Perfect ? PERFECT : COMPLETE : HALF_COMPLETE;
            }
            else { CurrentAnimation.Value = DEFAULT; }
        }
    }
}
