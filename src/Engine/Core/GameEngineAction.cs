namespace Priravia.Engine.Core
{
    /// <summary>
    /// A callback with no argument and no result, used for the game's events and completion
    /// callbacks.
    /// </summary>
    public delegate void GameEngineAction();

    /// <summary>
    /// A callback taking one argument, with no result.
    /// </summary>
    public delegate void GameEngineAction<T>(T arg);
}
