// Stand-in for the InControl input library: InputManager, the attached controllers, the active one, and the per-frame update of every action set.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// Controllers are attached and detached by the host or a test (AttachDevice, DetachDevice; their
	/// controls moved with InputDevice.SetControl); keys and mouse buttons are read from the engine
	/// stand-in's Input. UpdateFrame runs once per frame, before the scripts' Update (EngineLoop.BeforeUpdate).
	/// </summary>
	public static class InputManager
	{
		// Runs on the first use (the first action set created, or a device attached).
		static InputManager()
		{
			EngineLoop.BeforeUpdate += UpdateFrame;
			EngineLoop.Resetting += OnEngineReset;
		}

		/// <summary>
		/// On the engine's Reset (which keeps BeforeUpdate's subscribers) the devices are forgotten; the
		/// action sets belong to the game's code and stay.
		/// </summary>
		static void OnEngineReset()
		{
			devices.Clear();
			activeDevice = null;
			lastPressed.Clear();
		}

		static readonly List<InputDevice> devices = new List<InputDevice>();
		static readonly ReadOnlyCollection<InputDevice> readOnlyDevices = devices.AsReadOnly();
		static readonly List<WeakReference<PlayerActionSet>> actionSets = new List<WeakReference<PlayerActionSet>>();
		static InputDevice activeDevice;

		// What was pressed at the last update, to find what is newly pressed when listening for a binding.
		static readonly List<KeyValuePair<BindingSource, InputDevice>> lastPressed = new List<KeyValuePair<BindingSource, InputDevice>>();

		/// <summary>The attached controllers, in attach order.</summary>
		public static ReadOnlyCollection<InputDevice> Devices { get { return readOnlyDevices; } }

		/// <summary>Raised when a controller other than the active one gets a control pressed.</summary>
		public static event Action<InputDevice> OnActiveDeviceChanged;
		public static event Action<InputDevice> OnDeviceAttached;
		public static event Action<InputDevice> OnDeviceDetached;

		public static void AttachDevice(InputDevice device)
		{
			if (device == null || devices.Contains(device))
			{
				return;
			}
			devices.Add(device);
			if (OnDeviceAttached != null)
			{
				OnDeviceAttached(device);
			}
		}

		public static void DetachDevice(InputDevice device)
		{
			if (!devices.Remove(device))
			{
				return;
			}
			if (activeDevice == device)
			{
				activeDevice = null;
			}
			if (OnDeviceDetached != null)
			{
				OnDeviceDetached(device);
			}
		}

		internal static void AddActionSet(PlayerActionSet set)
		{
			actionSets.Add(new WeakReference<PlayerActionSet>(set));
		}

		/// <summary>
		/// Updates the active controller, the state of every action, and offers what was newly pressed
		/// to actions listening for a binding.
		/// </summary>
		internal static void UpdateFrame()
		{
			foreach (InputDevice device in devices.ToArray())
			{
				if (device.PressedSinceUpdate)
				{
					device.PressedSinceUpdate = false;
					if (device != activeDevice)
					{
						activeDevice = device;
						if (OnActiveDeviceChanged != null)
						{
							OnActiveDeviceChanged(device);
						}
					}
				}
			}

			List<KeyValuePair<BindingSource, InputDevice>> pressed = ReadPressed();
			List<KeyValuePair<BindingSource, InputDevice>> found = pressed.FindAll(entry => !lastPressed.Contains(entry));
			lastPressed.Clear();
			lastPressed.AddRange(pressed);

			actionSets.RemoveAll(reference => { PlayerActionSet alive; return !reference.TryGetTarget(out alive); });
			foreach (WeakReference<PlayerActionSet> reference in actionSets.ToArray())
			{
				PlayerActionSet set;
				if (reference.TryGetTarget(out set))
				{
					set.UpdateActions();
					set.OfferFoundBindings(found);
				}
			}
		}

		/// <summary>Every key, mouse button and controller button or direction pressed now.</summary>
		static List<KeyValuePair<BindingSource, InputDevice>> ReadPressed()
		{
			List<KeyValuePair<BindingSource, InputDevice>> pressed = new List<KeyValuePair<BindingSource, InputDevice>>();
			foreach (Key key in Enum.GetValues(typeof(Key)))
			{
				AddIfPressed(pressed, new KeyBindingSource(key), null);
			}
			foreach (Mouse button in Enum.GetValues(typeof(Mouse)))
			{
				AddIfPressed(pressed, new MouseBindingSource(button), null);
			}
			foreach (InputDevice device in devices)
			{
				foreach (InputControlType control in Enum.GetValues(typeof(InputControlType)))
				{
					// Axes are not bound by listening: their directions are.
					if (control != InputControlType.DPadX && control != InputControlType.DPadY &&
					    control != InputControlType.LeftStickX && control != InputControlType.LeftStickY)
					{
						AddIfPressed(pressed, new DeviceBindingSource(control), device);
					}
				}
			}
			return pressed;
		}

		static void AddIfPressed(List<KeyValuePair<BindingSource, InputDevice>> pressed, BindingSource source, InputDevice device)
		{
			if (source.GetValue(device) > 0f)
			{
				pressed.Add(new KeyValuePair<BindingSource, InputDevice>(source, device));
			}
		}
	}
}
