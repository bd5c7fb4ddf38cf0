/*
 * Shows or hides its GameObject to follow the AdvancedLighting setting, using
 * RequireBooleanOption.
 */
namespace Priravia.Behaviours.Simple {
	using Priravia.Engine.Save;

	public class RequireAdvancedLighting : RequireBooleanOption {
		protected override BooleanOption Option {
			get {
				return OptionsData.Settings.AdvancedLighting;
			}
		}
	}

}
