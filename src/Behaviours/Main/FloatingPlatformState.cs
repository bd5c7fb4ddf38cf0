namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// Where a FloatingPlatform rests: between its bounds (bobbing on the water), or at its lower
    /// or upper bound.
    /// </summary>
    public enum FloatingPlatformState
    {
        Moving,
        Down,
        Up
    }
}
