/*
 * Selector for the LevelMenu option. It shows the current value's Name as a translation key under
 * the title prefix and steps with Option's SelectNext and SelectPrevious.
 */
using Priravia.Engine.Options;

namespace Priravia.UI
{
    public class SelectorLevelMenu : Selector
    {
        protected sealed override string StringValue()
        {
            return Option<LevelMenu>.CurrentValue.Name;
        }

        protected sealed override bool TranslateValue()
        {
            return true;
        }

        protected sealed override void SelectNext()
        {
            Option<LevelMenu>.SelectNext();
        }

        protected sealed override void SelectPrevious()
        {
            Option<LevelMenu>.SelectPrevious();
        }
    }
}
