namespace Priravia.UI
{
    /// <summary>
    /// Marks a component placed as one entry of a scrolling list.
    /// </summary>
    public interface IScrollViewElement
    {
    }
}
