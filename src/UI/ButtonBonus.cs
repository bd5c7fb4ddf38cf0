/*
 * Text button whose click moves the engine to its bonus layout, ignoring whether the button was
 * already selected.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.UI
{
    public class ButtonBonus : SelectableTextButton
    {
        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            // Switches straight to the bonus layout.
            Singleton<GameEngine>.Instance.GoToLayout(Singleton<GameEngine>.Instance.layoutBonus);
        }
    }
}
