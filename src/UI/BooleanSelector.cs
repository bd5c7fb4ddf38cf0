/*
 * A Selector over a single boolean: stepping in either direction just flips Value, and the shown
 * text is the bool's string form, marked for translation.
 */
namespace Priravia.UI
{
    public abstract class BooleanSelector : Selector
    {
        protected sealed override string StringValue()
        {
            return Value.ToString();
        }

        protected sealed override bool TranslateValue()
        {
            return true;
        }

        protected abstract bool Value { get; set; }

        protected sealed override void SelectNext()
        {
            Value = !Value;
        }

        protected sealed override void SelectPrevious()
        {
            Value = !Value;
        }
    }
}
