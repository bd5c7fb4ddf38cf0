/*
 * Text button that quits the application on click unless the engine's DisableQuit flag is set, in
 * which case the click does nothing.
 */
namespace Priravia.UI
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    using Layouts;
    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;
    using InControl;

    public class ButtonExitGame : SelectableTextButton
    {
        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            if (!Singleton<GameEngine>.Instance.DisableQuit)
            {
                Application.Quit();
            }
        }
    }
}
