/*
 * Shows or hides its GameObject to follow the ShortcutsEnabled setting, using
 * RequireBooleanOption.
 */
namespace Priravia.Behaviours.Simple {
	using Priravia.Engine.Save;

	public class RequireShortcutsEnabled : RequireBooleanOption {
		protected override BooleanOption Option {
			get {
				return OptionsData.Settings.ShortcutsEnabled;
			}
		}
	}

}
