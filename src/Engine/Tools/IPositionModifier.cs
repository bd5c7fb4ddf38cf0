namespace Priravia.Engine.Tools
{
    /// <summary>
    /// A component whose position is set through a PositionModifier.
    /// </summary>
    public interface IPositionModifier : ITransformModifier
    {
    }
}
