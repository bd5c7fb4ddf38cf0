/*
 * On every change of the canvas group's state, makes each listed button selectable exactly when
 * active differs from disable.
 */
using System.Collections.Generic;

namespace Priravia.Behaviours.Simple {
	using UnityEngine;
	using Priravia.UI;

	public class ToggleButtonsWithGroup : CanvasGroupAction {
		[SerializeField]
		private bool disable;
		[SerializeField]
		private List<SelectableButton> buttons = new List<SelectableButton>();

		public sealed override void OnCanvasGroupStateChange(bool active) {
			// When disable is false, the buttons follow the group. When it is true, they are
			// selectable only while the group is inactive.
			bool selectable = active != this.disable;
			foreach (SelectableButton button in this.buttons) {
				button.Selectable = selectable;
			}
		}
	}

}
