// Stand-in for Steamworks.NET: the signed-in user's id.
namespace Steamworks
{
    public static class SteamUser
    {
        /// <summary>
        /// The one user of this stand-in always has the same id.
        /// </summary>
        private const ulong USER_STEAM_ID = 76561197960265729UL;

        public static CSteamID GetSteamID()
        {
            return new CSteamID(USER_STEAM_ID);
        }
    }
}
