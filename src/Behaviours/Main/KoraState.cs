namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// Kora's sprite animator states, reported by KoraStateBehaviour.
    /// </summary>
    public enum KoraState
    {
        Default,
        Idle,
        Walking,
        Falling,
        Floating,
        LookingUp,
        Sitting,
        LayingDown,
        Angry,
        EndingSit
    }
}
