// Stand-in for Steamworks.NET: the signed-in user's display name.
using System;

namespace Steamworks
{
    public static class SteamFriends
    {
        /// <summary>
        /// The name of the user running the process.
        /// </summary>
        public static string GetPersonaName()
        {
            return Environment.UserName;
        }
    }
}
