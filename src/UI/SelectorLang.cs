/*
 * Selector for the language option. It shows the current language's FullName without translation
 * and steps with Option's SelectNext and SelectPrevious.
 */
using Priravia.Engine.Options;

namespace Priravia.UI
{
    public class SelectorLang : Selector
    {
        protected sealed override string StringValue()
        {
            return Option<Lang>.CurrentValue.FullName;
        }

        protected sealed override bool TranslateValue()
        {
            return false;
        }

        protected sealed override void SelectNext()
        {
            Option<Lang>.SelectNext();
        }

        protected sealed override void SelectPrevious()
        {
            Option<Lang>.SelectPrevious();
        }
    }
}
