/*
 * Text button that sends a back request to the engine's current layout on click, whether or not it
 * was already selected.
 */
namespace Priravia.UI
{
    using UnityEngine.EventSystems;

    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;

    public class ButtonBack : SelectableTextButton
    {
        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            Singleton<GameEngine>.Instance.CurrentLayout.BackPressed();
        }
    }
}
