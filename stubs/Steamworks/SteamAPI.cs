// Stand-in for Steamworks.NET: the Steam API's callback delivery.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    /// <summary>
    /// There is no Steam client here. Results are queued as callbacks and delivered to the handlers
    /// made by Callback&lt;T&gt;.Create when RunCallbacks is called (the SteamManager does so every
    /// frame). The engine's Reset drops the callbacks not delivered yet.
    /// </summary>
    public static class SteamAPI
    {
        private static readonly Queue<Action> pendingCallbacks = new Queue<Action>();

        static SteamAPI()
        {
            EngineLoop.Resetting += pendingCallbacks.Clear;
        }

        /// <summary>
        /// Delivers the callbacks queued so far, oldest first.
        /// </summary>
        public static void RunCallbacks()
        {
            int count = pendingCallbacks.Count;
            for (int i = 0; i < count; i++)
            {
                pendingCallbacks.Dequeue()();
            }
        }

        internal static void QueueCallback<T>(T data)
        {
            pendingCallbacks.Enqueue(() => Callback<T>.Dispatch(data));
        }
    }
}
