// Stand-in for Steamworks.NET: the callback structures the game registers handlers for.
namespace Steamworks
{
    /// <summary>
    /// Answer to SteamUserStats.RequestCurrentStats.
    /// </summary>
    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    /// <summary>
    /// Answer to SteamUserStats.StoreStats.
    /// </summary>
    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    /// <summary>
    /// Sent by SteamUserStats.StoreStats for each achievement stored; a max progress of 0 means
    /// it was unlocked.
    /// </summary>
    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    /// <summary>
    /// Sent when the Steam overlay opens (m_bActive 1) or closes (0); never sent here, as there is
    /// no overlay.
    /// </summary>
    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }
}
