/*
 * Boolean selector bound to the saved ShortcutsEnabled setting. The getter reads it through its
 * conversion to bool, and the setter writes its Value.
 */
using Priravia.Engine.Save;

namespace Priravia.UI
{
    public class SelectorShortcutsEnabled : BooleanSelector
    {
        protected sealed override bool Value
        {
            get
            {
                return OptionsData.Settings.ShortcutsEnabled;
            }

            set
            {
                OptionsData.Settings.ShortcutsEnabled.Value = value;
            }
        }
    }
}
