/*
 * Routes each frame's keyboard, mouse and controller input to the engine's current layout, and
 * holds the state of the binding editor. The constructor builds a shared keyboard set, a shared
 * controller set and two per-controller sets. It wires their left, right, down and up actions into
 * NavigationManager, and it reassigns connected devices to the per-controller sets whenever a
 * device is attached or detached. Update gets the GameEngine each frame. It either sends
 * navigation and shortcut presses to CurrentLayout or, while a binding session is open, watches
 * only for a cancel press. StartListeningForBinding and StopListeningForBinding open and close one
 * rebinding session, and they share listeningAction, onStopListening and allowInputDuringThisFrame
 * with Update.
 */
using Fabric;
using Priravia.Engine.Core;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using System.Runtime.CompilerServices;
using UnityEngine;
using InControl;

using MouseButton = InControl.Mouse;
using Priravia.Engine.Options;

namespace Priravia.Engine.Control
{
    /// <summary>
    /// A single instance that other code reaches through ControlManager.Instance, as
    /// CustomActionSet and KeyboardActions do. Its constructor subscribes to InControl's
    /// InputManager device events.
    /// </summary>
    public class ControlManager : SimpleManualSingleton<ControlManager>
    {
        // Custom bindings Getter
        // ======================
        public KeyboardActions KeyboardActions { get; private set; }
        /// <summary>
        /// The shared controller set that Update reads for navigation, device-switch detection and
        /// the jump, back, start, restart and exit presses. UpdateControllerBindings copies its
        /// bindings into the two per-controller sets.
        /// </summary>
        public ControllerActions ControllersActions { get; private set; }
        // ----------------------
        public ControllerActions Controller1Actions { get; private set; }
        /// <summary>
        /// Controller1Actions and Controller2Actions get their Device in OnConnectedDevicesChange:
        /// the first and second entries of InputManager.Devices, or null when fewer devices are
        /// connected.
        /// </summary>
        public ControllerActions Controller2Actions { get; private set; }
        // ----------------------
        public NavigationManager NavigationManager { get; private set; }
        // ----------------------
        public bool LastDeviceIsController { get; private set; }

        // Active Device check
        // ===================

        private bool checkActiveDevice;
        /// <summary>
        /// Setting true subscribes OnActiveDeviceChanged to InputManager.OnActiveDeviceChanged, and
        /// setting false unsubscribes it. The change check means that setting the same value twice
        /// never adds the handler twice and never removes one that wasn't added.
        /// </summary>
        public bool CheckActiveDevice
        {
            get
            {
                return checkActiveDevice;
            }
            set
            {
                if (checkActiveDevice != value)
                {
                    checkActiveDevice = value;

                    if (value)
                    {
                        InputManager.OnActiveDeviceChanged += OnActiveDeviceChanged;
                    }
                    else
                    {
                        InputManager.OnActiveDeviceChanged -= OnActiveDeviceChanged;
                    }
                }
            }
        }

        /// <summary>
        /// The style of the last active device seen by OnActiveDeviceChanged. It starts at the
        /// enum's default value, so the first device whose style differs triggers a binding
        /// refresh.
        /// </summary>
        InputDeviceStyle activeDeviceStyle;
        /// <summary>
        /// Listeners run by OnGeneralBindingUpdate whenever the shown bindings may have changed: an
        /// active device style change, a binding swap in CustomActionSet.OnBindingFound, or a
        /// keyboard reset.
        /// </summary>
        public GameEngineAction GeneralBindingUpdate;

        // Constructor
        // ===========
        public ControlManager()
        {
            KeyboardActions = new KeyboardActions();

            // Update reads the set built with 0. The sets built with 1 and 2 receive their devices
            // in OnConnectedDevicesChange.
            ControllersActions = new ControllerActions(0);
            Controller1Actions = new ControllerActions(1);
            Controller2Actions = new ControllerActions(2);

            // A direction counts as held when any action in its array is held, so the keyboard and
            // the shared controller both move focus. The arrays are passed in left, right, down,
            // up order to match the parameters.
            NavigationManager = new NavigationManager(
                new PlayerAction[] { KeyboardActions.Left, ControllersActions.Left }, 
                new PlayerAction[] { KeyboardActions.Right, ControllersActions.Right }, 
                new PlayerAction[] { KeyboardActions.Down, ControllersActions.Down }, 
                new PlayerAction[] { KeyboardActions.Up, ControllersActions.Up });

            // Rule for starting on Controller
            // -------------------------------
            // We follow the controller rule if :
            // - There are connected Controllers
            // - The Options always shows controller shortcuts 
            //   (User test showed that we give a better clue on what to press when having enough horizontal space)
            // ------------------------------
            OnConnectedDevicesChange(null);
            // The call with null above assigns devices that are already connected at startup. The
            // handler ignores its argument and rescans InputManager.Devices, so the same method
            // serves both attach and detach.
            InputManager.OnDeviceAttached += OnConnectedDevicesChange;
            InputManager.OnDeviceDetached += OnConnectedDevicesChange;

            // Controller prompts show at start when the game always displays them or when at least
            // one device is connected. Update can flip this value later when the other device
            // family is used.
            LastDeviceIsController = Tools.Singleton<GameEngine>.Instance.AlwaysDisplayControllerShortcuts || 
                                     InputManager.Devices.Count > 0;
        }

        // -------------------------------------------------------------------------------

        public static bool CtrlPressed()
        {
            // Command keys count as Ctrl, so the same shortcuts work on macOS keyboards.
            return Input.GetKey(KeyCode.LeftControl) || 
                   Input.GetKey(KeyCode.RightControl) ||
                   Input.GetKey(KeyCode.LeftCommand) ||
                   Input.GetKey(KeyCode.RightCommand);
        }

        public static bool ShiftPressed()
        {
            return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        }

        // -------------------------------------------------------------------------------

        public static bool CtrlShiftPressed()
        {
            // True only when a Ctrl or Command key and a Shift key are held in the same frame.
            return CtrlPressed() && ShiftPressed();
        }

        public void OnGeneralBindingUpdate()
        {
            // Returns quietly when there are no subscribers, so callers can raise it without
            // checking first.
            if (GeneralBindingUpdate == null) return;
            GeneralBindingUpdate();
        }

        void OnActiveDeviceChanged(InputDevice device)
        {
            // Only a change of device style triggers a refresh, not a change of device: switching
            // between two devices of the same style does nothing. The refresh is deferred to the
            // next frame through GameEngine.ExecuteNextFrame.
            if (activeDeviceStyle != device.DeviceStyle)
            {
                activeDeviceStyle = device.DeviceStyle;
                Tools.Singleton<GameEngine>.Instance.ExecuteNextFrame(OnGeneralBindingUpdate);
            }
        }

        // ------------

        private void OnConnectedDevicesChange(InputDevice device)
        {
            // With no devices, both sets get null. With one device, only Controller1Actions gets
            // it. A third or later device is not assigned to either set.
            Controller1Actions.Device = InputManager.Devices.Count >= 1 ? InputManager.Devices[0] : null;
            Controller2Actions.Device = InputManager.Devices.Count >= 2 ? InputManager.Devices[1] : null;
            // Dead zones are reapplied to every connected device, which covers any device that was
            // just attached.
            SetJoystickDeadZones();
        }

        // Control Handlers
        // ================

        const float JOYSTICK_DEAD_ZONE = 0.4f;

        private void SetJoystickDeadZones()
        {
            foreach (InputDevice device in InputManager.Devices)
            {
                // A LowerDeadZone of 0.4 makes small stick deflections read as zero, so slight
                // drift doesn't register as navigation.
                device.LeftStick.LowerDeadZone = JOYSTICK_DEAD_ZONE;
                device.RightStick.LowerDeadZone = JOYSTICK_DEAD_ZONE;
            }
        }

        /// <summary>
        /// Called once per frame with the engine. When clicks are allowed, input is handled only if
        /// allowInputDuringThisFrame is set; otherwise the frame is spent setting it. When clicks
        /// are blocked and a binding session is open, only cancel presses are watched.
        /// </summary>
        public void Update(GameEngine gameEngine)
        {
            if (gameEngine.CanClick)
            {
                if (allowInputDuringThisFrame)
                {
                    // If not always displayed, check for shortcut change
                    if (!gameEngine.AlwaysDisplayControllerShortcuts && OptionsData.Settings.ShortcutsEnabled)
                    {
                        // Keyboard Controller
                        // -------------------
                        CustomActionSet lastActionSet = this.LastDeviceIsController ? (CustomActionSet)KeyboardActions : (CustomActionSet)ControllersActions;
                        // Only the set opposite the current prompts is tested. While controller
                        // prompts show, any keyboard or mouse action press flips
                        // LastDeviceIsController to false, and the reverse holds the other way.
                        if (lastActionSet.AnyActionPressed())
                        {
                            this.LastDeviceIsController = !this.LastDeviceIsController;
                        }
                    }

                    // Returns null on frames where no step is due, so a held direction repeats at
                    // NavigationManager's pace rather than every frame.
                    Direction direction = NavigationManager.getDirection();
                    if (direction != null)
                    {
                        gameEngine.CurrentLayout.Navigate(direction);
                    }

                    // A navigation step also counts as a key press here, so stick-driven
                    // navigation reaches AnyKeyPressed too.
                    if (Input.anyKeyDown || direction != null)
                    {
                        gameEngine.CurrentLayout.AnyKeyPressed();
                        // Any layout callback can disable clicks. Checking CanClick after each one
                        // stops the later handlers from firing in the same frame once input is no
                        // longer accepted.
                        if (!gameEngine.CanClick) { return; }
                    }

                    if (OptionsData.Settings.ShortcutsEnabled)
                    {
                        // Pressed Jump
                        if (gameEngine.CurrentLayout.UseCoopControls())
                        {
                            // In coop, each player's jump is read from the current CoopControls
                            // option, and both players can jump in the same frame.
                            if (Option<CoopControls>.CurrentValue.IsPlayerJumping(0))
                                gameEngine.CurrentLayout.JumpPressed(0);
                            if (Option<CoopControls>.CurrentValue.IsPlayerJumping(1))
                                gameEngine.CurrentLayout.JumpPressed(1);
                        }
                        else if (KeyboardActions.Player1JumpKeyboard.WasPressed ||
                            KeyboardActions.Player2JumpKeyboard.WasPressed ||
                            ControllersActions.Player1Jump.WasPressed)
                        {
                            // Outside coop, either keyboard jump key or the controller jump acts
                            // as player 0.
                            gameEngine.CurrentLayout.JumpPressed(0);
                            if (!gameEngine.CanClick) { return; }
                        }

                        // Pressed Back
                        if (ControllersActions.Back.WasPressed)
                        {
                            gameEngine.CurrentLayout.BackPressed();
                            if (!gameEngine.CanClick) { return; }
                        }

                        // Pressed Start
                        if (ControllersActions.Start.WasPressed)
                        {
                            gameEngine.CurrentLayout.PausePressed();
                            if (!gameEngine.CanClick) { return; }
                        }

                        // Pressed Esc
                        if (KeyboardActions.Escape.WasPressed)
                        {
                            gameEngine.CurrentLayout.EscPressed();
                            if (!gameEngine.CanClick) { return; }
                        }

                        // Pressed Restart/Exit Level
                        if (KeyboardActions.RestartLevel.WasPressed || ControllersActions.RestartLevel.WasPressed)
                        {
                            gameEngine.CurrentLayout.RestartLevelPressed();
                            if (!gameEngine.CanClick) { return; }
                        }

                        if (KeyboardActions.ExitLevel.WasPressed || ControllersActions.ExitLevel.WasPressed)
                        {
                            gameEngine.CurrentLayout.ExitLevelPressed();
                            if (!gameEngine.CanClick) { return; }
                        }

                        // Pressed FullScreen
                        if (KeyboardActions.FullScreen.WasPressed)
                        {
                            // This is the last handler, so no CanClick check follows it.
                            OptionsData.Settings.ToggleFullScreen();
                        }
                    }
                }
                else
                {
                    // This frame is skipped, and input is accepted again from the next one.
                    allowInputDuringThisFrame = true;
                }
            }
            // Handle Binding Finished
            else if (listeningAction != null)
            {
                // In this branch nothing reaches the layout. These two presses end the session
                // through the same cleanup that a successful binding uses.
                if (KeyboardActions.Escape.WasPressed || ControllersActions.Back.WasPressed)
                {
                    StopListeningForBinding();
                }
            }
        }

        public bool IsJumpHeld()
        {
            // The held state of player 1's jump only, across keyboard, mouse and the shared
            // controller. Player 2's bindings are not consulted.
            return KeyboardActions.Player1JumpKeyboard.IsPressed || 
                   KeyboardActions.Player1JumpMouse.IsPressed ||
                   ControllersActions.Player1Jump.IsPressed;
        }

        // Bindings Override
        // =========

        public void UpdateControllerBindings()
        {
            // Serialises the shared controller set and loads the same data into both
            // per-controller sets, so edits made on ControllersActions apply to each device.
            string saved = ControllersActions.Save();
            Controller1Actions.Load(saved);
            Controller2Actions.Load(saved);
        }

        // Binding Settings
        // ================

        // Listen for new Binding and use ActionEditSettings
        // -------------------------------------------------

        PlayerAction listeningAction;
        /// <summary>
        /// The callback given to StartListeningForBinding. It runs once, when the session stops.
        /// </summary>
        GameEngineAction onStopListening;
        private bool allowInputDuringThisFrame;

        public void StartListeningForBinding(PlayerAction action, int index, GameEngineAction onStopListening)
        {
            // Ignored while another session is open, or when CanEditBindingAt refuses the index:
            // the index must be below MaxAllowedBindings and at or after the first editable index.
            if (listeningAction == null && action.CanEditBindingAt(index))
            {
                listeningAction = action;
                this.onStopListening = onStopListening;
                // MenuBusy stays true until StopListeningForBinding clears it.
                Tools.Singleton<GameEngine>.Instance.MenuBusy = true;
                // An index inside the existing bindings replaces the binding at that index. An
                // index past the end adds a new binding, and ReplaceBinding is cleared so that
                // CustomActionSet.OnBindingFound sees no replacement target.
                if (action.UnfilteredBindings.Count > index)
                {
                    action.ListenForBindingReplacing(action.UnfilteredBindings[index]);
                }
                else
                {
                    action.ListenOptions.ReplaceBinding = null;
                    action.ListenForBinding();
                }
            }
        }

        public void StopListeningForBinding()
        {
            if (listeningAction != null)
            {
                // Stops the library listener before running the callback and clearing state. The
                // null guard turns any repeated call into a no-op.
                listeningAction.StopListeningForBinding();

                if (onStopListening != null)
                {
                    onStopListening();
                }

                listeningAction = null;
                // The next Update skips one frame, so the key that ended the session isn't also
                // handled as a shortcut.
                allowInputDuringThisFrame = false;
                Tools.Singleton<GameEngine>.Instance.MenuBusy = false;
                Fabric.EventManager.Instance.PostEvent("Sfx/Menu/Click");
            }
        }

        // -------------------------------

        public string GetJumpBindings()
        {
            // In coop, the prompt comes from the CoopControls option. With TwoControllers only
            // player 0's bindings are shown; otherwise both players' bindings are joined by the
            // localized "Or".
            if (Tools.Singleton<GameEngine>.Instance.Coop)
            {
                if (Option<CoopControls>.CurrentValue == CoopControls.TwoControllers)
                {
                    return Option<CoopControls>.CurrentValue.GetPlayerBindings(0);
                }
                return Option<CoopControls>.CurrentValue.GetPlayerBindings(0) + Lang.GetString("Or") +
                       Option<CoopControls>.CurrentValue.GetPlayerBindings(1);
            }
            // Outside coop, the prompt follows LastDeviceIsController. It shows the controller
            // jump, or the keyboard and mouse jumps joined by "Or", each list in brackets from
            // GetBindingsAsString.
            if (LastDeviceIsController)
            {
                return ControllersActions.Player1Jump.GetBindingsAsString();
            }
            return KeyboardActions.Player1JumpKeyboard.GetBindingsAsString() + Lang.GetString("Or") + KeyboardActions.Player1JumpMouse.GetBindingsAsString();
        }

        public string GetNextDialogBinding()
        {
            // Shows only the first binding, wrapped in brackets, for whichever device family the
            // prompts currently follow.
            return LastDeviceIsController ? ControllersActions.Player1Jump.GetFirstBindingAsString() : KeyboardActions.Player1JumpKeyboard.GetFirstBindingAsString();
        }

        public string GetRestartLevelBinding()
        {
            return LastDeviceIsController ? ControllersActions.RestartLevel.GetFirstBindingAsString() : KeyboardActions.RestartLevel.GetFirstBindingAsString();
        }

    }
}
