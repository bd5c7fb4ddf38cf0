/*
 * The preview panel shown beside a selected level marker. Init links the level, sets the click
 * sound, hooks the Resize fade events, collapses the panel to its minimum size and deactivates it.
 * LevelSelected reactivates and grows it, and when growth finishes the size wobble starts;
 * LevelUnselected stops the wobble and shrinks it, deactivating it once the shrink completes. A
 * click loads the level, going through its outer cutscene first when it has one.
 */
namespace Priravia.UI
{
    using Priravia.Behaviours.Fading;
    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;

    using UnityEngine.EventSystems;
    using UnityEngine;

    using Priravia.Behaviours.Variation;
    using Priravia.Layouts.Menus;

    public class ButtonLevelPreview : AbstractButton
    {
        public const string OBJECT_NAME = "Images/UI/Buttons/LevelPreview/ButtonLevelPreview";

        public Level Level { get; private set; }

        private Resize resize;
        private SizeVariation sizeVariation;
        /// <summary>
        /// Local y offset given to the panel for boss levels.
        /// </summary>
        private const float BOSS_LEVEL_PREVIEW_POSITION = -1.2f;

        public ButtonLevelPreview() : base() { }

        protected sealed override void Awake()
        {
            // One animation per entry of the engine's level-name array; Init picks the level's own
            // through TmpPreviewAnimName.
            new SpriteControllerSimple(new SpriteUpdaterWorld(gameObject), new SpriteControllerInfo(OBJECT_NAME, GameEngine.LevelNameArray), CurrentAnimation);
        }

        public void Init(Level level)
        {
            // Store level
            this.Level = level;

            onClickSound = "Sfx/Menu/SelectLevel";

            // Start scale variation and fade.
            sizeVariation = GetComponent<SizeVariation>();
            sizeVariation.ResetVariation(false, false);
            resize = GetComponent<Resize>();
            resize.FadeInComplete += OnExtendComplete;
            resize.FadeOutComplete += OnShrinkComplete;
            resize.SetCurrentValueToMin();
            gameObject.SetActive(false);
            
            // If it's the boss level, move the preview panel
            if (Level.IsBossLevel)
            {
                transform.SetLocalPosition2D(new Vector2(0, BOSS_LEVEL_PREVIEW_POSITION));
            }
            
            CurrentAnimation.Value = Level.TmpPreviewAnimName;
        }

        protected sealed override void Do1_OnClick()
        {
            if (Level.HasOuterCutscene)
            {
                Singleton<GameEngine>.Instance.GoToLayout(Level.OuterCutscene);
            }
            else
            {
                Singleton<GameEngine>.Instance.GoToLayout(Level);
            }
        }

        #region Animation

        public void LevelSelected()
        {
            gameObject.SetActive(true);
            resize.FadeIn();
        }

        public void LevelUnselected()
        {
            sizeVariation.Active = false;
            resize.FadeOut();
        }

        private void OnExtendComplete()
        {
            sizeVariation.ResetVariationAndActivate(false);
        }

        private void OnShrinkComplete()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}
