using InControl;
using UnityEngine;

namespace Priravia.Engine.Control {
	/// <summary>
	/// Add cloning capabilities to binding sources.
	/// </summary>
	public static class BindingSourceExtension {
		/// <summary>
		/// Create a copy of the binding.
		/// </summary>
		public static DeviceBindingSource Clone(this DeviceBindingSource binding) {
			// Each clone holds only the control and builds a new source around it.
			return new DeviceBindingSource(binding.Control);
		}
		/// <summary>
		/// Create a copy of the binding.
		/// </summary>
		public static KeyBindingSource Clone(this KeyBindingSource binding) {
			return new KeyBindingSource(binding.Control);
		}
		/// <summary>
		/// Create a copy of the binding.
		/// </summary>
		public static MouseBindingSource Clone(this MouseBindingSource binding) {
			return new MouseBindingSource(binding.Control);
		}
		/// <summary>
		/// Create a copy of the binding.
		/// </summary>
		public static UnknownDeviceBindingSource Clone(this UnknownDeviceBindingSource binding) {
			return new UnknownDeviceBindingSource(binding.Control);
		}
		/// <summary>
		/// Create a copy of the binding. Call the other version's of the method if possible.
		/// </summary>
		public static BindingSource GenericClone(this BindingSource binding) {
			if (binding is DeviceBindingSource) {
				return ((DeviceBindingSource)binding).Clone();
			} else if (binding is KeyBindingSource) {
				return ((KeyBindingSource)binding).Clone();
			} else if (binding is MouseBindingSource) {
				return ((MouseBindingSource)binding).Clone();
			} else if (binding is UnknownDeviceBindingSource) {
				return ((UnknownDeviceBindingSource)binding).Clone();
			} else {
				Debug.LogWarning("Unknown type of BindingSource.");
				return binding;
			}
		}
	}
}
