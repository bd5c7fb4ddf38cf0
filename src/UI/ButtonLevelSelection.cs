/*
 * Text button that opens level selection, passing its two inspector flags, multiplayer and
 * hardcore, to the engine on click.
 */
namespace Priravia.UI
{
    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class ButtonLevelSelection : SelectableTextButton
    {
        [SerializeField]
        private bool multiplayer;

        [SerializeField]
        private bool hardcore;

        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            Singleton<GameEngine>.Instance.GoToLevelSelection(multiplayer, hardcore);
        }
    }
}
