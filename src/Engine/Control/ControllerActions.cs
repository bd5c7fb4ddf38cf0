/*
 * Defines the gamepad action set: four directions, Start and Back, two jump actions, restart and
 * exit, each created through CreateAction with default device bindings. The overrides tell
 * CustomActionSet that this set is for controllers, which action acts as back, which device label
 * applies, and which bindings count as blocked. A set with a controller index of 0 or less reports
 * each added binding to ControlManager, and ResetBindings reports to it whatever the index.
 */
using InControl;
using System.Linq;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;

namespace Priravia.Engine.Control {
	/// <summary>
	/// Store handlers that manage inputs for a gamepad in the PauseMenu and Level1 scenes.
	/// </summary>
	public class ControllerActions : CustomActionSet {
		/// <summary>
		/// Device labels returned by GetDevice; a positive controller index is appended to GAMEPAD,
		/// so index 2 gives Gamepad2.
		/// </summary>
		public const string GAMEPAD_ANY = "GamepadAny";
		public const string GAMEPAD = "Gamepad";

		/// <summary>
		/// A value of 0 or less selects GAMEPAD_ANY and makes OnBindingAdded push changes to
		/// ControlManager.
		/// </summary>
		private readonly int controllerIndex;

		/**
		 * Handlers to UI actions
		 */
		public readonly PlayerAction Up;
		public readonly PlayerAction Left;
		public readonly PlayerAction Down;
		public readonly PlayerAction Right;

		public readonly PlayerAction Start;
		public readonly PlayerAction Back;

		public readonly PlayerAction Player1Jump;
		public readonly PlayerAction Player2Jump;

		public readonly PlayerAction RestartLevel;
		public readonly PlayerAction ExitLevel;

		/// <summary>
		/// IsBlockedBinding reports any DeviceBindingSource whose control is one of these D-pad or
		/// left stick entries; every other control passes.
		/// </summary>
		private readonly InputControlType[] blockedControls = new InputControlType[] {
			/* Directionnal pad */
			InputControlType.DPadUp, InputControlType.DPadLeft, InputControlType.DPadDown, InputControlType.DPadRight, InputControlType.DPadX, InputControlType.DPadY,
			InputControlType.LeftStickUp, InputControlType.LeftStickLeft, InputControlType.LeftStickDown, InputControlType.LeftStickRight, InputControlType.LeftStickX, InputControlType.LeftStickY
			// All other buttons are allowed
		};

		public ControllerActions(int controllerIndex) {
			this.controllerIndex = controllerIndex;

			// The four directions pass the same extra arguments (2, 0, 0, false, false), whose
			// meaning lies in CustomActionSet; keep them matching if one changes.
			Up = CreateAction("Up", new BindingSource[] {
				new DeviceBindingSource(InputControlType.DPadUp),
				new DeviceBindingSource(InputControlType.LeftStickUp)
			}, 2, 0, 0, false, false);
			Left = CreateAction("Left", new BindingSource[] {
				new DeviceBindingSource(InputControlType.DPadLeft),
				new DeviceBindingSource(InputControlType.LeftStickLeft)
			}, 2, 0, 0, false, false);
			Down = CreateAction("Down", new BindingSource[] {
				new DeviceBindingSource(InputControlType.DPadDown),
				new DeviceBindingSource(InputControlType.LeftStickDown)
			}, 2, 0, 0, false, false);
			Right = CreateAction("Right", new BindingSource[] {
				new DeviceBindingSource(InputControlType.DPadRight),
				new DeviceBindingSource(InputControlType.LeftStickRight)
			}, 2, 0, 0, false, false);

			Start = CreateAction("Start", new BindingSource[] {
				new DeviceBindingSource(InputControlType.Start)
			});
			Back = CreateAction("Back", new BindingSource[] {
				new DeviceBindingSource(InputControlType.Action2)
			});

			Player1Jump = CreateAction("Player1Jump", new BindingSource[] {
				new DeviceBindingSource(InputControlType.Action1),
				new DeviceBindingSource(InputControlType.LeftBumper)
			});
			Player2Jump = CreateAction("Player2Jump", new BindingSource[] {
				new DeviceBindingSource(InputControlType.RightBumper)
			});
			RestartLevel = CreateAction("RestartLevel", new BindingSource[] {
				new DeviceBindingSource(InputControlType.Action4)
			});
			ExitLevel = CreateAction("ExitLevel", new BindingSource[] {
				new DeviceBindingSource(InputControlType.Back)
			});
		}
		
		protected sealed override PlayerAction BackAction {
			get { return Back; }
		}

		protected sealed override bool IsForControllers() {
			return true;
		}

		/// <summary>
		/// The action argument is not used, so every action gets the same label: index 0 or -1
		/// gives GamepadAny, and index 1 gives Gamepad1.
		/// </summary>
		protected sealed override string GetDevice(PlayerAction action) {
			return controllerIndex > 0 ? GAMEPAD + controllerIndex : GAMEPAD_ANY;
		}

		/// <summary>
		/// Only device bindings can be blocked; key, mouse and other binding types never match.
		/// </summary>
		protected sealed override bool IsBlockedBinding(BindingSource binding) {
			return binding is DeviceBindingSource && blockedControls.Contains(((DeviceBindingSource)binding).Control);
		}

		/// <summary>
		/// Base handling runs first; a set tied to one controller does not push its additions to
		/// ControlManager from here.
		/// </summary>
		protected sealed override void OnBindingAdded(PlayerAction action, BindingSource binding) {
			base.OnBindingAdded(action, binding);
			
			// Save updated bindings
			if (controllerIndex <= 0) {
				SimpleManualSingleton<ControlManager>.Instance.UpdateControllerBindings();
			}
		}

		/// <summary>
		/// Calls the base Reset, marks the options as changed so they get saved, refreshes the
		/// controller bindings in ControlManager, then signals a general binding update; unlike
		/// OnBindingAdded, this runs for any controller index.
		/// </summary>
		public void ResetBindings() {
			Reset();
			SimpleManualSingleton<OptionsData>.Instance.SetChanged(); // Save new bindings
			SimpleManualSingleton<ControlManager>.Instance.UpdateControllerBindings();

			SimpleManualSingleton<ControlManager>.Instance.OnGeneralBindingUpdate();
		}
	}
}
