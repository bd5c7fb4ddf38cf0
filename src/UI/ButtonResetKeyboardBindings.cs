/*
 * Text button that resets keyboard bindings on click, passing its inspector azerty flag on to
 * ResetBindings.
 */
namespace Priravia.UI
{
    using UnityEngine;
    
    using Priravia.Engine.Control;
    using Priravia.Engine.Tools;

    public class ButtonResetKeyboardBindings : SelectableTextButton
    {
        [SerializeField]
        private bool azerty;

        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            SimpleManualSingleton<ControlManager>.Instance.KeyboardActions.ResetBindings(azerty);
        }
    }
}
