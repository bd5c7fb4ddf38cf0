/*
 * Abstract base for every screen layout. It provides static helpers that instantiate prefabs from
 * `Resources`, by default under the main canvas, and it builds dialog texts. `InitLayout` makes
 * sure a canvas exists, pushes the layout's music, ambiance and snapshot to `GameEngine`, and then
 * calls the subclass hook. `OnLayoutEnd` clears canvas group managers before its own hook runs.
 * The input methods are virtual; by default they act on the currently selected button or do
 * nothing.
 */
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Control;
using Priravia.Engine.Dialogs;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using Priravia.UI;
using UnityEngine;

namespace Priravia.Engine.Core
{
    public abstract class Layout
    {
        // Prefabs
        protected const string MAIN_CANVAS_PREFAB = "Prefabs/Basic/MainCanvas";
        protected const string CANVAS_GROUP_PREFAB = "Prefabs/Basic/CanvasGroup";
        protected const string RECTANGULAR_BUTTON_PREFAB = "Prefabs/Basic/RectangularButton";
        protected const string CUSTOM_SHAPE_BUTTON_PREFAB = "Prefabs/Basic/CustomShapeButton";
        protected const string TEXT_BUTTON_PREFAB = "Prefabs/Basic/TextButton";
        protected const string TEXT_PREFAB = "Prefabs/Basic/Text";
        protected const string DIALOG_PREFAB = "Prefabs/Basic/Dialog";
        public const string LAYER_FADER_PREFAB = "Prefabs/Basic/LayerFader";

        public abstract string LayoutName { get; }

        // Coroutines
        protected static Coroutine StartCoroutine(System.Collections.Generic.IEnumerator<object> routine)
        {
            return SingletonBehaviour<MainCamera>.Instance.StartCoroutine(routine);
        }

        // UI Stuff
        public static GameObject CreateGameObject(string prefabName, GameObject parent)
        {
            // `SetParent` with false keeps the prefab's local position, rotation and scale
            // relative to the new parent. With a null parent the object stays at the scene root.
            GameObject gameObject = Object.Instantiate(Resources.Load<GameObject>(prefabName));
            if (parent != null) gameObject.transform.SetParent(parent.transform, false);
            return gameObject;
        }

        public static GameObject CreateGameObject(string prefabName, Component parent)
        {
            // A null component resolves to a null parent, so the object is created at the root.
            return CreateGameObject(prefabName, parent?.gameObject);
        }

        public static GameObject CreateGameObject(string prefabName)
        {
            return CreateGameObject(prefabName, (GameObject)null);
        }

        /// <summary>
        /// Requires the main canvas to exist; `InitLayout` creates it before any subclass init
        /// runs.
        /// </summary>
        public static GameObject CreateUiObject(string prefabName)
        {
            return CreateGameObject(prefabName, SingletonBehaviour<MainCanvas>.GameObject);
        }

        /// <summary>
        /// `customShape` selects the custom-shape button prefab over the rectangular one.
        /// </summary>
        public static GameObject CreateButton(bool customShape, GameObject parent)
        {
            return CreateGameObject(customShape ? CUSTOM_SHAPE_BUTTON_PREFAB : RECTANGULAR_BUTTON_PREFAB, parent);
        }

        public static GameObject CreateButton(bool customShape, Component parent)
        {
            return CreateButton(customShape, parent?.gameObject);
        }

        public static GameObject CreateButton(bool customShape)
        {
            return CreateButton(customShape, SingletonBehaviour<MainCanvas>.GameObject);
        }

        public static GameObject CreateTextButton(GameObject parent)
        {
            return CreateGameObject(TEXT_BUTTON_PREFAB, parent);
        }

        public static GameObject CreateTextButton(Component parent)
        {
            return CreateTextButton(parent?.gameObject);
        }

        public static GameObject CreateTextButton()
        {
            return CreateTextButton(SingletonBehaviour<MainCanvas>.GameObject);
        }

        /// <summary>
        /// Dialogs are created at the root, not under the canvas, and are initialised before being
        /// returned.
        /// </summary>
        public static DialogText CreateDialogText()
        {
            var dialog = CreateGameObject(DIALOG_PREFAB).GetComponent<DialogText>();
            dialog.InitDialog();
            return dialog;
        }
        
        public static DialogText GetSpecialDialog(string text, IDialogCoords dialogCoords, DialogParams dialogParams = null)
        {
            var dialog = CreateDialogText();
            // Set before `CustomMessage`, so the message is shown with the opacity variable
            // already on.
            dialog.OpacityVarActive = true;
            // When no params are given, the defaults passed here use true as the first argument,
            // unlike the skip message, which passes false.
            dialog.CustomMessage(text, dialogCoords, dialogParams ?? new DialogParams(true, null, -1, 0.5f, 0.5f));
            return dialog;
        }

        public static DialogText GetSkipMessage()
        {
            // The translated tip is formatted with the next-dialog binding and the restart-level
            // binding, in that order.
            return GetSpecialDialog("Tips.PressToSkip".TranslateAndFormat(SimpleManualSingleton<ControlManager>.Instance.GetNextDialogBinding(), SimpleManualSingleton<ControlManager>.Instance.GetRestartLevelBinding()),
                    new DialogCoords(SingletonBehaviour<MainCamera>.Instance.GetPosition(0f, -0.98f), 0.5f),
                    new DialogParams(false, null, -1, 0.5f, 0.5f));
        }
                
        /// <summary>
        /// Defaults: no music or ambiance, and the "Menu" snapshot; `InitLayout` pushes these to
        /// the engine.
        /// </summary>
        public virtual string Music => null;
        public virtual string Ambiance => null;
        public virtual string Snapshot => "Menu";

        public void InitLayout()
        {
            // Checked first because the UI helpers parent to the canvas singleton.
            if (SingletonBehaviour<MainCanvas>.Instance == null)
            {
                CreateGameObject(MAIN_CANVAS_PREFAB);
            }
            
            Singleton<GameEngine>.Instance.CurrentMusic = Music;
            Singleton<GameEngine>.Instance.CurrentAmbiance = Ambiance;
            Singleton<GameEngine>.Instance.CurrentSnapshot = Snapshot;
            Do1_InitLayout();
        }
        
        protected virtual void Do1_InitLayout() { }

        public void OnLayoutEnd()
        {
            // Canvas managers are cleared before the subclass cleanup runs.
            CanvasGroupManager.ClearCanvasManagers();
            Do1_OnLayoutEnd();
        }
        
        protected virtual void Do1_OnLayoutEnd() { }

        public virtual void Update() { }

        public virtual void OnWindowSizeChanged() { }

        public virtual bool IsPauseMenuOpened()
        {
            return false;
        }

        public virtual bool UseCoopControls()
        {
            return false;
        }
        
        public virtual void AnyKeyPressed() { }

        /// <summary>
        /// Default navigation and jump act on whatever button is currently selected, and do nothing
        /// when none is.
        /// </summary>
        public virtual void Navigate(Direction direction)
        {
            SelectableButton.SelectedButton?.Navigate(direction);
        }

        public virtual void JumpPressed(int playerIndex)
        {
            SelectableButton.SelectedButton?.OnClick();
        }
        
        public virtual void ClickedNotOnButton(float xPos) { }

        public virtual void BackPressed() { }

        public virtual void PausePressed() { }

        /// <summary>
        /// By default Escape behaves like Back.
        /// </summary>
        public virtual void EscPressed()
        {
            BackPressed();
        }

        public virtual void RestartLevelPressed() { }

        public virtual void ExitLevelPressed() { }

        public virtual void ContinuePressed() { }

        public virtual void OnApplicationFocus(bool focus)
        {
        }

        public virtual void OnGameOverlay(bool overlay)
        {
            // Default : Steam Overlay can be opened when in fullscreen, but should pause the game. Otherwise mouse can go outside.
            OnApplicationFocus(!overlay);
        }
    }
}
