/*
 * Text button that opens level selection through the engine's parameterless overload, giving no
 * multiplayer or hardcore flags.
 */
namespace Priravia.UI
{
    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class ButtonLevelSelectionSimple : SelectableTextButton
    {
        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            Singleton<GameEngine>.Instance.GoToLevelSelection();
        }
    }
}
