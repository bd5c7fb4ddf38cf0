/*
 * Wraps a bool setting so that listeners on ValueChanged are told only when the stored value
 * really changes; it converts implicitly to bool.
 */
using Priravia.Engine.Core;

namespace Priravia.Engine.Save
{
	public class BooleanOption
	{
		private bool value;
		public event GameEngineAction ValueChanged;

		public BooleanOption(bool value = false)
		{
			this.value = value;
		}

		public bool Value
		{
			get { return value; }
			set
			{
				// Assigning the value it already holds raises no event.
				if(this.value != value) {
					this.value = value;
					OnValueChanged();
				}
			}
		}
		private void OnValueChanged()
		{
			if(ValueChanged != null) { ValueChanged(); }
		}

		public static implicit operator bool(BooleanOption option) { return option.Value; }
	}
}
