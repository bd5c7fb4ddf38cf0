/*
 * Value holder that raises ValueChanged only when the subclass's DifferentValues judges a new
 * value different, so assigning an equal value fires nothing. Register chains subscriptions, and
 * the implicit conversion lets an observable be read as its plain value.
 */
namespace Priravia.UI
{
    using Priravia.Engine.Core;

    public abstract class Observable<T>
    {
        private T value;

        public Observable(T value = default(T))
        {
            this.value = value;
        }

        protected abstract bool DifferentValues(T oldValue, T newValue);

        public T Value
        {
            get { return value; }
            set
            {
                if (DifferentValues(this.value, value))
                {
                    this.value = value;
                    OnValueChanged();
                }
            }
        }

        public event GameEngineAction ValueChanged;

        private void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged();
            }
        }

        /// <summary>
        /// Returns the same instance so a subscription can be added right at construction.
        /// </summary>
        public Observable<T> Register(GameEngineAction method)
        {
            ValueChanged += method;
            return this;
        }

        public static implicit operator T(Observable<T> observable)
        {
            return observable.Value;
        }
    }
}
