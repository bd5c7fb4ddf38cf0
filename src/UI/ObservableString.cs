/*
 * String observable compared with the string equality operator, so equal contents count as
 * unchanged.
 */
namespace Priravia.UI
{
    public class ObservableString : Observable<string>
    {
        public ObservableString(string value = "") : base(value)
        { }

        protected override bool DifferentValues(string oldValue, string newValue)
        {
            return oldValue != newValue;
        }
    }
}
