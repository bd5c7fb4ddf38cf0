namespace Priravia.UI
{
    /// <summary>
    /// Part of a menu laid out horizontally: its buttons in one row, from left to right.
    /// </summary>
    public interface IHorizontalMenuElement
    {
    }
}
