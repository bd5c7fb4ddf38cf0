/*
 * Base layout for screens where a level is being played. `Do1_InitLayout` builds the pause menu,
 * the cutscene sound manager and the dialog text, then calls the subclass hook. After that it runs
 * either the cutscene script or the restart script as a coroutine, and both paths end in
 * `CutsceneComplete`. `LevelState` advances only through `ChangeLevelState`, which rejects
 * transitions from an unexpected state. Input is routed by whether the pause menu is open: menu
 * input goes to the selected button, and otherwise jumps advance dialog or reach the subclass.
 */
using System.Collections.Generic;
using Fabric;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Control;
using Priravia.Engine.Options;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using Priravia.Timers;
using Priravia.UI;
using UnityEngine;

namespace Priravia.Engine.Core
{
    public abstract class GameStartedLayout : Layout
    {
        // Prefabs
        protected const string PAUSE_MENU_BACKGROUND_PREFAB = "Prefabs/Basic/PauseMenuBackground";
        protected const string PAUSE_MENU_PANEL_PREFAB = "Prefabs/Basic/PauseMenuPanel";
        public const string CUTSCENE_SOUNDS_MANAGER_PREFAB = "Prefabs/Basic/CutsceneSoundsManager";
        public const string KORA_PREFAB = "Prefabs/InGame/Kora";
        
        private GameObject pauseMenuBackground;
        private SelectableButton buttonContinue;
        private SelectableButton buttonReplayLevel;
        private SelectableButton buttonExitLevel;

        /// <summary>
        /// Implemented by each concrete level layout; `UseCoopControls` combines it with the
        /// pause-menu state.
        /// </summary>
        public abstract bool Coop { get; }
        public LevelState LevelState { get; private set; }
        public Timer CutsceneTimer { get; private set; }

        /// <summary>
        /// The timer is made once per layout instance and stopped again at the start of each init.
        /// </summary>
        protected GameStartedLayout()
        {
            CutsceneTimer = new PauseTimer(1f);
        }

        protected sealed override void Do1_InitLayout()
        {
            // State is reset here before anything else, because `UpdatePauseMenu` and the
            // coroutines below read it.
            LevelState = LevelState.LayoutStart;
            CutsceneTimer.Stop();

            ((RectTransform)CreateButton(true).AddComponent<ButtonIconMenu>().transform).PlaceInLevelMenuCorner(8f);
        
            // The background is parented to the main canvas, and the panel and its three buttons
            // hang under it, so toggling the background shows or hides the whole menu.
            pauseMenuBackground = CreateUiObject(PAUSE_MENU_BACKGROUND_PREFAB);
            var pauseMenuPanel = CreateGameObject(PAUSE_MENU_PANEL_PREFAB, pauseMenuBackground);
            buttonContinue = CreateButton(true, pauseMenuPanel).AddComponent<ButtonContinue>();
            buttonReplayLevel = CreateButton(true, pauseMenuPanel).AddComponent<ButtonReplayLevel>();
            buttonExitLevel = CreateButton(true, pauseMenuPanel).AddComponent<ButtonExitLevel>();

            // Continue sits to the right at (40, 0), while Replay and Exit are stacked on the left
            // at (-55, 30) and (-55, -30); the navigation links below follow this layout.
            buttonContinue.transform.SetLocalPosition2D(40, 0);
            buttonReplayLevel.transform.SetLocalPosition2D(-55, 30);
            buttonExitLevel.transform.SetLocalPosition2D(-55, -30);
            
            // Must run after the buttons exist, because it dereferences them. It hides the menu
            // unless the game is already paused or the level is complete.
            UpdatePauseMenu();

            buttonContinue.AddNavigation(buttonReplayLevel, Direction.UpLeft);
            buttonContinue.AddNavigation(buttonReplayLevel, Direction.Up, Direction.Right);
            buttonContinue.AddOneDirectionNavigation(buttonReplayLevel, Direction.Left);
            buttonContinue.AddNavigation(buttonExitLevel, Direction.DownLeft);
            buttonContinue.AddNavigation(buttonExitLevel, Direction.Down, Direction.Right);
            buttonReplayLevel.AddNavigation(buttonExitLevel, Direction.Down);

            CreateGameObject(CUTSCENE_SOUNDS_MANAGER_PREFAB);
            CreateDialogText();
            
            // Subclass setup runs after the shared UI exists but before the cutscene decision, so
            // `ShouldPlayCutscene` can depend on it.
            Do2_InitLayout();

            if (ShouldPlayCutscene())
            {
                // While the cutscene plays, the replay button is relabelled to skip.
                buttonReplayLevel.CurrentAnimation.Value = "Skip";
                StartCoroutine(StartCutscene());
            }
            else
            {
                StartCoroutine(LayoutRestarted());
            }
        }

        protected virtual void Do2_InitLayout() { }

        /// <summary>
        /// Guarded transition: the state changes only if it currently equals `currentState`;
        /// otherwise an error is logged, the state is left as it was and false is returned.
        /// </summary>
        protected bool ChangeLevelState(LevelState currentState, LevelState newState)
        {
            if (LevelState == currentState)
            {
                LevelState = newState;
                return true;
            }
            Debug.LogError("Something is going wrong with level state : trying to go from " + LevelState + " to " + newState + ".");
            return false;
        }

        /// <summary>
        /// Forwards each instruction of the subclass script through a Unity coroutine, then
        /// completes the cutscene. With the default empty script, completion happens on the first
        /// step.
        /// </summary>
        private IEnumerator<object> StartCutscene()
        {
            foreach (var instruction in CutsceneScript())
            {
                yield return instruction;
            }

            CutsceneComplete();
        }
        
        protected virtual IEnumerable<object> CutsceneScript()
        {
            yield break;
        }

        /// <summary>
        /// Same pattern as `StartCutscene`, used when no cutscene is played.
        /// </summary>
        private IEnumerator<object> LayoutRestarted()
        {
            foreach (var instruction in OnLayoutRestarted())
            {
                yield return instruction;
            }
            CutsceneComplete();
        }

        protected virtual IEnumerable<object> OnLayoutRestarted()
        {
            yield break;
        }

        protected abstract bool ShouldPlayCutscene();

        /// <summary>
        /// Runs `OnCutsceneComplete` at most once per init. For example, if a skip and the script's
        /// own end both call this, the second call finds `CutsceneComplete` rather than
        /// `LayoutStart`, logs an error and does nothing.
        /// </summary>
        protected void CutsceneComplete()
        {
            if (ChangeLevelState(LevelState.LayoutStart, LevelState.CutsceneComplete))
            {
                OnCutsceneComplete();
            }
        }

        protected abstract void OnCutsceneComplete();
        
        protected void UpdatePauseMenu()
        {
            // The menu is shown either when paused or when the level is complete. In the complete
            // case it acts as the end-of-level menu, with Continue labelled "Next".
            var levelComplete = LevelState == LevelState.LevelComplete;
            var activeMenu = levelComplete || Singleton<GameEngine>.Instance.Pause;
            pauseMenuBackground.SetActive(activeMenu);
            if (activeMenu)
            {
                buttonContinue.Select();
                buttonContinue.CurrentAnimation.Value = levelComplete ? "Next" : "Default";
                // Replay reads "Skip" while the layout is still in `LayoutStart` (the cutscene has
                // not completed) or when the subclass asks for it.
                buttonReplayLevel.CurrentAnimation.Value = LevelState == LevelState.LayoutStart || SkipInsteadOfRestart() ? "Skip" : "Default";
            } 
            else SelectableButton.SelectedButton?.Unselect();
        }
        
        protected virtual bool SkipInsteadOfRestart() => false;

        /// <summary>
        /// The background's active state is the single source of truth for whether the menu is
        /// open.
        /// </summary>
        public sealed override bool IsPauseMenuOpened()
        {
            return pauseMenuBackground.activeInHierarchy;
        }

        public sealed override bool UseCoopControls()
        {
            return Coop && !IsPauseMenuOpened();
        }

        /// <summary>
        /// With the menu closed, directional input is ignored here instead of moving a button
        /// selection.
        /// </summary>
        public override void Navigate(Direction direction)
        {
            if (!IsPauseMenuOpened()) return;
            base.Navigate(direction);
        }

        /// <summary>
        /// Priority order: an open menu clicks the selected button. Next, during layout start, an
        /// in-game cutscene, or while a message is shown with the crystal active, the dialog
        /// advances. Only otherwise does gameplay receive the jump.
        /// </summary>
        public sealed override void JumpPressed(int playerIndex)
        {
            if (IsPauseMenuOpened())
            {
                base.JumpPressed(playerIndex);
            }
            else if (LevelState == LevelState.LayoutStart || Singleton<GameEngine>.Instance.InGameCutscene
                || DialogText.Instance.DisplayingMessage && DialogText.Instance.CrystalActive)
            {
                DialogText.Instance.OnNextDialogPressed();
            }
            else
            {
                Do1_JumpPressed(playerIndex);
            }
        }

        public virtual void Do1_JumpPressed(int playerIndex) { }

        public sealed override void ClickedNotOnButton(float xPos)
        {
            if (IsPauseMenuOpened()) return;
            // Player 0 by default. In coop with shortcuts enabled, the index comes from the
            // coop-controls option, and a negative index means no jump at all.
            var playerIndex = 0;
            if (Singleton<GameEngine>.Instance.Coop)
            {
                if (OptionsData.Settings.ShortcutsEnabled)
                {
                    playerIndex = Option<CoopControls>.CurrentValue.LeftClickIndex();
                }
                else if (xPos > Screen.width / 2 != (bool)OptionsData.Settings.InvertCoopControls)
                {
                    playerIndex = 1;
                }
            }
            if (playerIndex >= 0) JumpPressed(playerIndex);
        }

        public override void BackPressed()
        {
            // Back only acts on an open menu: before completion it toggles pause off, and after
            // completion it exits the level.
            if (IsPauseMenuOpened()) EscPressed();
        }

        public override void PausePressed()
        {
            // Relies on the enum order: pause toggles only in states ordered before
            // `LevelComplete`, so the end-of-level menu cannot be dismissed this way.
            if (LevelState < LevelState.LevelComplete)
            {
                Singleton<GameEngine>.Instance.TogglePause();
                UpdatePauseMenu();
            }
        }

        public override void EscPressed()
        {
            if (LevelState == LevelState.LevelComplete)
            {
                ExitLevelPressed();
            }
            else
            {
                PausePressed();
            }
        }

        public override void ExitLevelPressed()
        {
            EventManager.Instance.PostEvent("Sfx/Menu/ExitLevel");
            Singleton<GameEngine>.Instance.GoToLevelSelection();
        }

        /// <summary>
        /// Losing focus while unpaused opens the pause menu through `PausePressed`, so the
        /// level-complete guard still applies. Regaining focus does not unpause.
        /// </summary>
        public sealed override void OnApplicationFocus(bool focus)
        {
            if (!focus && !Singleton<GameEngine>.Instance.Pause)
            {
                PausePressed();
            }
        }
    }
}
