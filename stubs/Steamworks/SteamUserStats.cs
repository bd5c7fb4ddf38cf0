// Stand-in for Steamworks.NET: the user's achievements, kept in memory.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    /// <summary>
    /// Achievements live in memory for the life of the process (the engine's Reset forgets them, as
    /// a new process starts without them). Request and store answer through
    /// callbacks queued for SteamAPI.RunCallbacks, always with k_EResultOK for the running app.
    /// </summary>
    public static class SteamUserStats
    {
        private static readonly HashSet<string> unlocked = new HashSet<string>();

        /// <summary>
        /// Achievements set since the last StoreStats.
        /// </summary>
        private static readonly List<string> pending = new List<string>();

        static SteamUserStats()
        {
            EngineLoop.Resetting += unlocked.Clear;
            EngineLoop.Resetting += pending.Clear;
        }

        /// <summary>
        /// Queues a UserStatsReceived_t.
        /// </summary>
        public static bool RequestCurrentStats()
        {
            SteamAPI.QueueCallback(new UserStatsReceived_t
            {
                m_nGameID = GameId(),
                m_eResult = EResult.k_EResultOK
            });
            return true;
        }

        /// <summary>
        /// Queues a UserStatsStored_t, then a UserAchievementStored_t for each achievement set
        /// since the last store.
        /// </summary>
        public static bool StoreStats()
        {
            ulong gameId = GameId();
            SteamAPI.QueueCallback(new UserStatsStored_t
            {
                m_nGameID = gameId,
                m_eResult = EResult.k_EResultOK
            });
            foreach (string name in pending)
            {
                SteamAPI.QueueCallback(new UserAchievementStored_t
                {
                    m_nGameID = gameId,
                    m_rgchAchievementName = name
                });
            }
            pending.Clear();
            return true;
        }

        /// <summary>
        /// Whether the achievement is unlocked; an achievement never set reads as locked.
        /// </summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = unlocked.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (unlocked.Add(pchName))
            {
                pending.Add(pchName);
            }
            return true;
        }

        private static ulong GameId()
        {
            return (ulong)new CGameID(SteamUtils.GetAppID());
        }
    }
}
