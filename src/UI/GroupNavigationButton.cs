/*
 * Text button that switches to a configured canvas group on click; with navigateOnSelection set,
 * merely selecting it performs the same switch.
 */
using Priravia.Behaviours.Simple;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.UI
{
    public class GroupNavigationButton : SelectableTextButton
    {
        [SerializeField]
        private CanvasGroupManager goToGroup;

        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            CanvasGroupManager.SwitchToGroup(goToGroup);
        }

        [SerializeField]
        private bool navigateOnSelection;

        protected sealed override void OnSelected()
        {
            if (navigateOnSelection)
            {
                // The true argument is ignored by this click handler.
                Do1_OnClick(true);
            }
        }
    }
}
