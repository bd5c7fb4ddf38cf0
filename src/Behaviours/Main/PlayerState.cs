namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// A player's state. Player relies on the order: only states declared before Dying can be
    /// hurt.
    /// </summary>
    public enum PlayerState
    {
        Init,
        Active,
        OnPortal,
        Dying,
        Dead,
        EnteringPortal,
        LevelComplete
    }
}
