namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// Lora's sprite animator states, reported by LoraStateBehaviour.
    /// </summary>
    public enum LoraState
    {
        Default,
        Trap
    }
}
