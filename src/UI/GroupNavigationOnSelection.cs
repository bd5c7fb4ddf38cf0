/*
 * Switches to the group set in the inspector whenever the button's selection changes to selected;
 * deselection does nothing.
 */
using UnityEngine;
using Priravia.Behaviours.Simple;

namespace Priravia.UI
{
    public class GroupNavigationOnSelection : ButtonSelectionModule
    {
        [SerializeField]
        private CanvasGroupManager goToGroup;

        protected override void OnButtonSelectionChanged()
        {
            if (this.Selected)
            {
                CanvasGroupManager.SwitchToGroup(this.goToGroup);
            }
        }
    }
}
