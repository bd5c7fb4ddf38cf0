/*
 * Saveable for the "Options" file. Settings gives static access to its container, and the changed
 * flag means SaveIfNeeded writes only after SetChanged.
 */
using Priravia.Engine.Tools;

namespace Priravia.Engine.Save
{
	public class OptionsData : Saveable<OptionsData, OptionsContainer>
	{
		private bool changed = false;

		public OptionsData() : base("Options")
		{
		}

		public static OptionsContainer Settings
		{
			get { return SimpleManualSingleton<OptionsData>.Instance.Container; }
		}

		public void SetChanged()
		{
			changed = true;
		}
		public void SaveIfNeeded()
		{
			if(changed) {
				changed = false;
				Save();
			}
		}
	}
}
