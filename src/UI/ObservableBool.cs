/*
 * Boolean observable that counts only a flip between true and false as a change; it starts false
 * by default.
 */
namespace Priravia.UI
{
    public class ObservableBool : Observable<bool>
    {
        public ObservableBool(bool value = false) : base(value)
        { }

        protected override bool DifferentValues(bool oldValue, bool newValue)
        {
            return oldValue != newValue;
        }
    }
}
