/*
 * Shows or hides its GameObject to follow the SpeedrunTimer setting, using RequireBooleanOption.
 */
namespace Priravia.Behaviours.Simple {
	using Priravia.Engine.Save;

	public class RequireSpeedrun : RequireBooleanOption {
		protected override BooleanOption Option {
			get {
				return OptionsData.Settings.SpeedrunTimer;
			}
		}
	}

}
