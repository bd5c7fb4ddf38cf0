namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// Mood of the second boss: attacking normally, angry after losing a leg, or facing a player
    /// who is underground.
    /// </summary>
    public enum Boss2State
    {
        Default,
        Angry,
        PlayerUnderground
    }
}
