// Stand-in for Steamworks.NET: a handler registered for one kind of Steam callback.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    /// <summary>
    /// Create registers a handler for callbacks of type T; SteamAPI.RunCallbacks calls every
    /// registered handler with each queued T. The engine's Reset forgets the handlers (their
    /// objects are gone).
    /// </summary>
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<Callback<T>> registered = new List<Callback<T>>();

        private readonly DispatchDelegate func;

        static Callback()
        {
            EngineLoop.Resetting += registered.Clear;
        }

        private Callback(DispatchDelegate func)
        {
            this.func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>(func);
            registered.Add(callback);
            return callback;
        }

        internal static void Dispatch(T data)
        {
            foreach (Callback<T> callback in registered.ToArray())
            {
                callback.func(data);
            }
        }
    }
}
