using System.Collections.Generic;

namespace Priravia.UI
{
    /// <summary>
    /// Part of a menu laid out vertically: its buttons as rows, top to bottom, each row listing
    /// its buttons from left to right.
    /// </summary>
    public interface IVerticalMenuElement
    {
        List<List<SelectableButton>> GetButtonLists();
    }
}
