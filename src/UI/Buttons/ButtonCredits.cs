/*
 * Text button whose click switches the engine to its credits layout, whether or not the button was
 * already selected.
 */
namespace Priravia.UI.Buttons
{
    using UnityEngine.EventSystems;

    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;
    using InControl;

    public class ButtonCredits : SelectableTextButton
    {
        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            Singleton<GameEngine>.Instance.GoToLayout(Singleton<GameEngine>.Instance.layoutCredits);
        }
    }
}
