/*
 * Hide-if attribute whose comparison value is a bool; the mode and property name are passed
 * through to the base unchanged.
 */
namespace Priravia.Engine.Core
{
    public class HideIfBoolAttribute : HideIfAttribute
    {
        public bool ComparedValue { get; private set; }

        public HideIfBoolAttribute(HideType hideType, string comparedProperty, bool comparedValue) 
            : base(hideType, comparedProperty)
        {
            ComparedValue = comparedValue;
        }
    }
}
