// Stand-in for Steamworks.NET: the running app's id.
using System.IO;

namespace Steamworks
{
    public static class SteamUtils
    {
        /// <summary>
        /// The id written in steam_appid.txt in the install folder (see SteamApps), or 0 when
        /// there is none.
        /// </summary>
        public static AppId_t GetAppID()
        {
            string file = Path.Combine(SteamApps.InstallDir, "steam_appid.txt");
            uint id;
            if (File.Exists(file) && uint.TryParse(File.ReadAllText(file).Trim(), out id))
            {
                return new AppId_t(id);
            }
            return new AppId_t(0);
        }
    }
}
