// Stand-in for the Fabric audio middleware: the actions an event can be posted with.
namespace Fabric
{
    /// <summary>
    /// What a posted event asks of the sounds it names.
    /// </summary>
    public enum EventAction
    {
        PlaySound,
        StopSound,
        PauseSound,
        UnpauseSound,
        StopAll,
        StopAllSounds,
        StopSoundEvent
    }
}
