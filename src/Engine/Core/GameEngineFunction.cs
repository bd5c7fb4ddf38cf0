namespace Priravia.Engine.Core
{
    /// <summary>
    /// A function with no argument returning a TResult.
    /// </summary>
    public delegate TResult GameEngineFunction<TResult>();

    /// <summary>
    /// A function returning a TResult from one argument; the result type comes first, as in
    /// GameEngineFunction&lt;string, T&gt; for a display method of T.
    /// </summary>
    public delegate TResult GameEngineFunction<TResult, T>(T arg);
}
