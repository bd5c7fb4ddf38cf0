using UnityEngine;

namespace Priravia.UI
{
    public class ButtonBonus : SelectableTextButton
    {
        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            // Only logs; has no game effect.
            Debug.Log("Bonus button clicked.");
        }
    }
}
