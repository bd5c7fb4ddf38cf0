/*
 * Text button whose click switches the engine to its main menu layout, whether or not the button
 * was already selected.
 */
using InControl;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Priravia.UI
{
    public class ButtonMainMenu : SelectableTextButton
    {
        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            Singleton<GameEngine>.Instance.GoToLayout(Singleton<GameEngine>.Instance.layoutMainMenu);
        }
    }
}
