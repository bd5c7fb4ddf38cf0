// Stand-in for the InControl input library: BindingSource, one key, mouse button or controller control bound to an action.
using System;
using System.Text;
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// Two sources are equal when they are of the same kind and name the same key or control.
	/// </summary>
	public abstract class BindingSource
	{
		/// <summary>The text shown to the player, e.g. "Space", "Left Mouse", "Left Bumper".</summary>
		public abstract string Name { get; }

		/// <summary>The current value, 0 (released) to 1, read from the keyboard, mouse or devices.</summary>
		internal abstract float GetValue(InputDevice device);

		// Save format: "Kind:Value".
		internal abstract string SaveKind { get; }
		internal abstract string SaveValue { get; }

		internal static BindingSource Parse(string text)
		{
			int colon = text.IndexOf(':');
			if (colon < 0) return null;
			string kind = text.Substring(0, colon);
			string value = text.Substring(colon + 1);
			switch (kind)
			{
				case "Key":
					Key key;
					return Enum.TryParse(value, out key) ? new KeyBindingSource(key) : null;
				case "Mouse":
					Mouse button;
					return Enum.TryParse(value, out button) ? new MouseBindingSource(button) : null;
				case "Device":
					InputControlType control;
					return Enum.TryParse(value, out control) ? new DeviceBindingSource(control) : null;
				case "UnknownDevice":
					InputControlType unknown;
					return Enum.TryParse(value, out unknown) ? new UnknownDeviceBindingSource(unknown) : null;
			}
			return null;
		}

		public override bool Equals(object obj)
		{
			BindingSource other = obj as BindingSource;
			return other != null && other.GetType() == GetType() && other.SaveValue == SaveValue;
		}

		public override int GetHashCode()
		{
			return GetType().GetHashCode() ^ SaveValue.GetHashCode();
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>A source bound to one member of T: a Key, a Mouse button or an InputControlType.</summary>
	public abstract class BindingSource<T> : BindingSource where T : struct, Enum
	{
		protected BindingSource(T control)
		{
			Control = control;
		}

		public T Control { get; private set; }

		/// <summary>The control's name in words: "UpArrow" gives "Up Arrow", "LeftStickUp" gives "Left Stick Up".</summary>
		public override string Name
		{
			get
			{
				string name = Control.ToString();
				StringBuilder result = new StringBuilder();
				for (int i = 0; i < name.Length; i++)
				{
					if (i > 0 && char.IsUpper(name[i]) && char.IsLower(name[i - 1]))
					{
						result.Append(' ');
					}
					result.Append(name[i]);
				}
				return result.ToString();
			}
		}

		internal override string SaveValue { get { return Control.ToString(); } }
	}

	/// <summary>A key of the engine stand-in's keyboard (UnityEngine.Input).</summary>
	public class KeyBindingSource : BindingSource<Key>
	{
		public KeyBindingSource(Key control) : base(control)
		{
		}

		internal override float GetValue(InputDevice device)
		{
			// A Key has the name of its KeyCode, but for PadEnter.
			KeyCode code = Control == Key.PadEnter ? KeyCode.KeypadEnter : Enum.Parse<KeyCode>(Control.ToString());
			return Input.GetKey(code) ? 1f : 0f;
		}

		internal override string SaveKind { get { return "Key"; } }
	}

	/// <summary>A button of the engine stand-in's mouse (UnityEngine.Input).</summary>
	public class MouseBindingSource : BindingSource<Mouse>
	{
		public MouseBindingSource(Mouse control) : base(control)
		{
		}

		public override string Name
		{
			get { return Control == Mouse.LeftButton ? "Left Mouse" : Control == Mouse.RightButton ? "Right Mouse" : "Mouse 5"; }
		}

		internal override float GetValue(InputDevice device)
		{
			// The engine's button index: 0 left, 1 right, 4 the fifth button.
			int index = Control == Mouse.LeftButton ? 0 : Control == Mouse.RightButton ? 1 : 4;
			return Input.GetMouseButton(index) ? 1f : 0f;
		}

		internal override string SaveKind { get { return "Mouse"; } }
	}

	/// <summary>
	/// A control of a known controller; read from the given device, or from every attached one when none is given.
	/// </summary>
	public class DeviceBindingSource : BindingSource<InputControlType>
	{
		public DeviceBindingSource(InputControlType control) : base(control)
		{
		}

		internal override float GetValue(InputDevice device)
		{
			if (device != null)
			{
				return device.GetValue(Control);
			}
			float value = 0f;
			foreach (InputDevice attached in InputManager.Devices)
			{
				value = Math.Max(value, attached.GetValue(Control));
			}
			return value;
		}

		internal override string SaveKind { get { return "Device"; } }
	}

	/// <summary>
	/// A control of a controller with no known layout. No such controller is attached here, so it reads 0.
	/// </summary>
	public class UnknownDeviceBindingSource : BindingSource<InputControlType>
	{
		public UnknownDeviceBindingSource(InputControlType control) : base(control)
		{
		}

		internal override float GetValue(InputDevice device)
		{
			return 0f;
		}

		internal override string SaveKind { get { return "UnknownDevice"; } }
	}
}
