/*
 * Right arrow sprite for selectors, which Selector keys under Direction.Right.
 */
using Priravia.Engine.Core;

namespace Priravia.UI
{
    public class SelectorRightArrow : ArrowButton
    {
        public SelectorRightArrow() : base("Images/UI/Buttons/Options/SelectorRightArrow", Direction.Right)
        {
        }
    }
}
