namespace Priravia.Engine.Tools
{
    /// <summary>
    /// A component whose rotation is set through a RotationModifier.
    /// </summary>
    public interface IRotationModifier : ITransformModifier
    {
    }
}
