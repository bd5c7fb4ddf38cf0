/*
 * Text button that restores the controller action set's bindings through the control manager on
 * click.
 */
namespace Priravia.UI
{
    using UnityEngine.EventSystems;

    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;
    using Priravia.Engine.Control;
    using InControl;

    public class ButtonResetControllerBindings : SelectableTextButton
    {
        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            SimpleManualSingleton<ControlManager>.Instance.ControllersActions.ResetBindings();
        }
    }
}
