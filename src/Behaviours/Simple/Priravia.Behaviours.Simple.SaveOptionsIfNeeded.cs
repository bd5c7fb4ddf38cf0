/*
 * When its canvas group becomes active, asks OptionsData to save if needed; deactivation does
 * nothing.
 */
namespace Priravia.Behaviours.Simple {
	using Priravia.Engine.Tools;
	using Priravia.Engine.Save;

	public class SaveOptionsIfNeeded : CanvasGroupAction {
		public sealed override void OnCanvasGroupStateChange(bool active) {
			if (active) {
				OptionsData.Instance.SaveIfNeeded();
			}
		}
	}

}
