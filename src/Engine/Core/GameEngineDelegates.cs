/*
 * Generic pass-through that returns its argument unchanged.
 */
namespace Priravia.Engine.Core
{
    public static class GameEngineDelegates
    {
        public static T Identity<T>(T source)
        {
            return source;
        }
    }
}
