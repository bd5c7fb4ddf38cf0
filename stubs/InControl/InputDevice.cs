// Stand-in for the InControl input library: InputDevice, one game controller, with InputDeviceStyle and its sticks' dead zones.
using System;
using System.Collections.Generic;

namespace InControl
{
	public enum InputDeviceStyle
	{
		Unknown,
		XboxOne,
		PlayStation4,
	}

	/// <summary>A stick of a controller; values under LowerDeadZone read as 0.</summary>
	public class StickControl
	{
		public float LowerDeadZone { get; set; }
	}

	/// <summary>
	/// A controller. The host or a test creates it, attaches it with InputManager.AttachDevice and
	/// moves its controls with SetControl; actions read the values on the next frame.
	/// </summary>
	public class InputDevice
	{
		readonly Dictionary<InputControlType, float> values = new Dictionary<InputControlType, float>();
		/// <summary>Set when a control became non-zero since the last input update, to find the active device.</summary>
		internal bool PressedSinceUpdate;

		public InputDevice(string name, InputDeviceStyle deviceStyle = InputDeviceStyle.Unknown)
		{
			Name = name;
			DeviceStyle = deviceStyle;
			LeftStick = new StickControl();
			RightStick = new StickControl();
		}

		public string Name { get; private set; }
		public InputDeviceStyle DeviceStyle { get; private set; }
		public StickControl LeftStick { get; private set; }
		public StickControl RightStick { get; private set; }

		/// <summary>
		/// Sets a control: 0 released, 1 fully pressed; axes (DPadX, LeftStickX, ...) go from -1 to 1.
		/// </summary>
		public void SetControl(InputControlType control, float value)
		{
			float previous;
			values.TryGetValue(control, out previous);
			if (previous == 0f && value != 0f)
			{
				PressedSinceUpdate = true;
			}
			values[control] = value;
		}

		float Stored(InputControlType control)
		{
			float value;
			values.TryGetValue(control, out value);
			return value;
		}

		/// <summary>
		/// The value of a control. A direction also reads its axis (LeftStickUp reads LeftStickY above 0),
		/// an axis also reads its two directions; the left stick's values go through its dead zone.
		/// </summary>
		internal float GetValue(InputControlType control)
		{
			float value;
			switch (control)
			{
				case InputControlType.DPadUp: value = Direction(control, InputControlType.DPadY, 1f); break;
				case InputControlType.DPadDown: value = Direction(control, InputControlType.DPadY, -1f); break;
				case InputControlType.DPadRight: value = Direction(control, InputControlType.DPadX, 1f); break;
				case InputControlType.DPadLeft: value = Direction(control, InputControlType.DPadX, -1f); break;
				case InputControlType.LeftStickUp: value = Direction(control, InputControlType.LeftStickY, 1f); break;
				case InputControlType.LeftStickDown: value = Direction(control, InputControlType.LeftStickY, -1f); break;
				case InputControlType.LeftStickRight: value = Direction(control, InputControlType.LeftStickX, 1f); break;
				case InputControlType.LeftStickLeft: value = Direction(control, InputControlType.LeftStickX, -1f); break;
				case InputControlType.DPadX: value = Axis(control, InputControlType.DPadRight, InputControlType.DPadLeft); break;
				case InputControlType.DPadY: value = Axis(control, InputControlType.DPadUp, InputControlType.DPadDown); break;
				case InputControlType.LeftStickX: value = Axis(control, InputControlType.LeftStickRight, InputControlType.LeftStickLeft); break;
				case InputControlType.LeftStickY: value = Axis(control, InputControlType.LeftStickUp, InputControlType.LeftStickDown); break;
				default: value = Stored(control); break;
			}
			if (IsLeftStick(control) && Math.Abs(value) < LeftStick.LowerDeadZone)
			{
				value = 0f;
			}
			return value;
		}

		float Direction(InputControlType direction, InputControlType axis, float sign)
		{
			return Math.Max(Stored(direction), Math.Max(0f, Stored(axis) * sign));
		}

		float Axis(InputControlType axis, InputControlType positive, InputControlType negative)
		{
			return Math.Clamp(Stored(axis) + Stored(positive) - Stored(negative), -1f, 1f);
		}

		static bool IsLeftStick(InputControlType control)
		{
			return control >= InputControlType.LeftStickUp && control <= InputControlType.LeftStickY;
		}
	}
}
