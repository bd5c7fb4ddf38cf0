namespace Priravia.Engine.Core
{
    /// <summary>
    /// Progress of a started layout, in the order it goes through them; callers compare states
    /// with &lt;, so the order matters. LayoutStart is the default value.
    /// </summary>
    public enum LevelState
    {
        LayoutStart,
        CutsceneComplete,
        LevelStarted,
        PortalReached,
        LevelComplete
    }
}
