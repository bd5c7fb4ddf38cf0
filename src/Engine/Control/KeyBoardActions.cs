/*
 * Defines the keyboard and mouse action set: twelve actions with their default keys or buttons,
 * all created through CustomActionSet.CreateAction in the constructor. The keyboard jump actions
 * accept only keys and the mouse jump actions only mouse buttons. Escape serves as the set's
 * BackAction. ResetBindings restores the defaults, applies an optional AZERTY remap and then
 * notifies listeners.
 */
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using UnityEngine;
using InControl;

using Mouse = InControl.Mouse;

namespace Priravia.Engine.Control
{
    /// <summary>
	/// This <see cref="CustomActionSet" /> includes all player actions for the keyboard and mouse.
	/// </summary>
	public class KeyboardActions : CustomActionSet
    {
        /// <summary>
        /// Device labels that GetDevice stores in each action's ActionEditSettings.
        /// </summary>
        public const string KEYBOARD = "Keyboard", MOUSE = "Mouse";

        public readonly PlayerAction Up;
        public readonly PlayerAction Left;
        public readonly PlayerAction Down;
        public readonly PlayerAction Right;
        public readonly PlayerAction Escape;
        public readonly PlayerAction Player1JumpKeyboard;
        public readonly PlayerAction Player2JumpKeyboard;
        public readonly PlayerAction Player1JumpMouse;
        public readonly PlayerAction Player2JumpMouse;
        public readonly PlayerAction RestartLevel;
        public readonly PlayerAction ExitLevel;
        public readonly PlayerAction FullScreen;

        public KeyboardActions()
        {
            // An arrow key plus a WASD letter. With no maxBindings, the limit is the two defaults.
            Up = CreateAction("Up", new BindingSource[]
			{
				new KeyBindingSource(Key.UpArrow),
				new KeyBindingSource(Key.W)
			}, hiddenBindings: 0, lockedBindings: 1, noMouse: false, noKeyboard: false);

            Left = CreateAction("Left", new BindingSource[]
			{
				new KeyBindingSource(Key.LeftArrow),
				new KeyBindingSource(Key.A)
			}, hiddenBindings: 0, lockedBindings: 1, noMouse: false, noKeyboard: false);

            Down = CreateAction("Down", new BindingSource[]
			{
				new KeyBindingSource(Key.DownArrow),
				new KeyBindingSource(Key.S)
			}, hiddenBindings: 0, lockedBindings: 1, noMouse: false, noKeyboard: false);

            Right = CreateAction("Right", new BindingSource[]
			{
				new KeyBindingSource(Key.RightArrow),
				new KeyBindingSource(Key.D)
			}, hiddenBindings: 0, lockedBindings: 1, noMouse: false, noKeyboard: false);

            // Escape, E and the right mouse button: three defaults give three binding slots. Its
            // device label is Keyboard because keys are included.
            Escape = CreateAction("Escape", new BindingSource[]
			{
				new KeyBindingSource(Key.Escape),
				new KeyBindingSource(Key.E),
                new MouseBindingSource(Mouse.RightButton)
			}, hiddenBindings: 0, lockedBindings: 1, noMouse: false, noKeyboard: false);

            // noMouse limits listening to keys, and maxBindings 2 leaves room for one extra key
            // besides Space.
            Player1JumpKeyboard = CreateAction("Player1JumpKeyboard", new BindingSource[]
			{
				new KeyBindingSource(Key.Space)
			}, hiddenBindings: 0, lockedBindings: 1, maxBindings: 2, noMouse: true, noKeyboard: false);

            // Return and keypad Enter. ControlManager treats a press of this action as a player 0
            // jump outside coop.
            Player2JumpKeyboard = CreateAction("Player2JumpKeyboard", new BindingSource[]
			{
				new KeyBindingSource(Key.Return),
				new KeyBindingSource(Key.PadEnter)
			}, hiddenBindings: 0, lockedBindings: 0, maxBindings: 0, noMouse: true, noKeyboard: false);

            // noKeyboard limits listening to mouse buttons, so GetDevice labels this action Mouse.
            // Its single default gives it a single slot.
            Player1JumpMouse = CreateAction("Player1JumpMouse", new BindingSource[]
			{
				new MouseBindingSource(Mouse.LeftButton)
			}, hiddenBindings: 0, lockedBindings: 1, maxBindings: 0, noMouse: false, noKeyboard: true);

            Player2JumpMouse = CreateAction("Player2JumpMouse", new BindingSource[]
            {
                new MouseBindingSource(Mouse.Button5)
            }, hiddenBindings: 0, lockedBindings: 0, maxBindings: 0, noMouse: false, noKeyboard: true);

            // maxBindings 2 allows a second binding next to R, and mouse buttons are accepted as
            // well.
            RestartLevel = CreateAction("RestartLevel", new BindingSource[]
			{
				new KeyBindingSource(Key.R)
			}, hiddenBindings: 0, lockedBindings: 0, maxBindings: 2, noMouse: false, noKeyboard: false);

            ExitLevel = CreateAction("ExitLevel", new BindingSource[]
			{
				new KeyBindingSource(Key.F)
			}, hiddenBindings: 0, lockedBindings: 0, maxBindings: 2, noMouse: false, noKeyboard: false);

            FullScreen = CreateAction("FullScreen", new BindingSource[]
			{
				new KeyBindingSource(Key.F1)
			}, hiddenBindings: 0, lockedBindings: 0, maxBindings: 0, noMouse: false, noKeyboard: false);
        }

        /// <summary>
        /// A binding held by Escape can't be swapped to another action in OnBindingFound, so such
        /// conflicts are rejected.
        /// </summary>
        protected sealed override PlayerAction BackAction { get { return Escape; } }

        protected sealed override bool IsForControllers()
        {
            return false;
        }

        protected sealed override string GetDevice(PlayerAction action)
        {
            // Actions created with noKeyboard get "Mouse". All others get "Keyboard", including
            // Escape with its mouse default.
            return action.ListenOptions.IncludeKeys ? KeyboardActions.KEYBOARD : KeyboardActions.MOUSE;
        }

        // ------------------------

        public void ResetBindings(bool azerty)
        {
            // Reset restores every action's defaults first, so the AZERTY swap always finds A and
            // W.
            this.Reset();

            if (azerty)
            {
                SetAzertyKeys();
            }

            // Marks the options as changed and tells listeners that the shown bindings changed.
            SimpleManualSingleton<OptionsData>.Instance.SetChanged();
            ControlManager.Instance.OnGeneralBindingUpdate();
        }

        public void SetAzertyKeys()
        {
            // The lookup uses new binding instances, so it relies on BindingSource equality. Down
            // (S) and Right (D) are left unchanged.
            Left.ReplaceBinding(new KeyBindingSource(Key.A), new KeyBindingSource(Key.Q));
            Up.ReplaceBinding(new KeyBindingSource(Key.W), new KeyBindingSource(Key.Z));
        }

    }
}
