/*
 * Left arrow sprite for selectors, which Selector keys under Direction.Left.
 */
using Priravia.Engine.Core;

namespace Priravia.UI
{
    public class SelectorLeftArrow : ArrowButton
    {
        public SelectorLeftArrow() : base("Images/UI/Buttons/Options/SelectorLeftArrow", Direction.Left)
        {
        }
    }
}
