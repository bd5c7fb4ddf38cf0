namespace Priravia.Engine.Control {
	/// <summary>
	/// Tell what PlayerAction may be edited, for future updates. This class is immutable.
	/// </summary>
	public class ActionEditSettings {
		/// <summary>
		/// Create a new settings-set.
		/// </summary>
		/// <param name="hiddenBindings"> Tell how many bindings at the start of the action bindings list are hidden. </param>
		/// <param name="lockedBindings"> Tell how many bindings at the start of the action bindings list are not editable (but still visible). </param>
		/// <param name="device"> The assicoated device, KEYBOARD  or GAMEPAD_ANY. </param>
		public ActionEditSettings(int hiddenBindings, int lockedBindings, string device) {
			// No check is made on these counts; FirstEditableBindingIndex is their sum, so 1
			// hidden and 2 locked means editing starts at index 3.
			HiddenBindings = hiddenBindings;
			LockedBindings = lockedBindings;
			Device = device;
		}

		/// <summary>
		/// Tell how many bindings at the start of the action bindings list are hidden. Their information is not used, and they cannot be modified.
		/// </summary>
		public int HiddenBindings { get; private set; }
		/// <summary>
		/// Tell how many bindings at the start of the action bindings list are not editable, but still visible.
		/// </summary>
		public int LockedBindings { get; private set; }
		/// <summary>
		/// The origin of the action, keyboard or gamepad.
		/// </summary>
		public string Device { get; private set; }
		/// <summary>
		/// The index of the first editable binding of the action.
		/// </summary>
		public int FirstEditableBindingIndex { get { return HiddenBindings + LockedBindings; } }
	}
}
