// Stand-in for the InControl input library: BindingSource, one key, mouse button or controller control bound to an action.
using System;
using System.Text;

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

		/// <summary>"UpArrow" gives "Up Arrow", "LeftStickUp" gives "Left Stick Up".</summary>
		internal static string SplitWords(string name)
		{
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

	public class KeyBindingSource : BindingSource
	{
		public KeyBindingSource(Key control)
		{
			Control = control;
		}

		public Key Control { get; private set; }

		public override string Name { get { return SplitWords(Control.ToString()); } }

		internal override float GetValue(InputDevice device)
		{
			return KeyReader.IsDown(Control) ? 1f : 0f;
		}

		internal override string SaveKind { get { return "Key"; } }
		internal override string SaveValue { get { return Control.ToString(); } }
	}

	public class MouseBindingSource : BindingSource
	{
		public MouseBindingSource(Mouse control)
		{
			Control = control;
		}

		public Mouse Control { get; private set; }

		public override string Name { get { return MouseReader.Name(Control); } }

		internal override float GetValue(InputDevice device)
		{
			return MouseReader.IsDown(Control) ? 1f : 0f;
		}

		internal override string SaveKind { get { return "Mouse"; } }
		internal override string SaveValue { get { return Control.ToString(); } }
	}

	/// <summary>
	/// A control of a known controller; read from the given device, or from every attached one when none is given.
	/// </summary>
	public class DeviceBindingSource : BindingSource
	{
		public DeviceBindingSource(InputControlType control)
		{
			Control = control;
		}

		public InputControlType Control { get; private set; }

		public override string Name { get { return SplitWords(Control.ToString()); } }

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
		internal override string SaveValue { get { return Control.ToString(); } }
	}

	/// <summary>
	/// A control of a controller with no known layout. No such controller is attached here, so it reads 0.
	/// </summary>
	public class UnknownDeviceBindingSource : BindingSource
	{
		public UnknownDeviceBindingSource(InputControlType control)
		{
			Control = control;
		}

		public InputControlType Control { get; private set; }

		public override string Name { get { return SplitWords(Control.ToString()); } }

		internal override float GetValue(InputDevice device)
		{
			return 0f;
		}

		internal override string SaveKind { get { return "UnknownDevice"; } }
		internal override string SaveValue { get { return Control.ToString(); } }
	}
}
