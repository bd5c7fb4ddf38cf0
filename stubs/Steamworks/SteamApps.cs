// Stand-in for Steamworks.NET: where the app is installed.
using System;
using System.IO;

namespace Steamworks
{
    public static class SteamApps
    {
        /// <summary>
        /// The env var GAME_INSTALL_DIR, or AppContext.BaseDirectory when it is not set, without
        /// a trailing separator.
        /// </summary>
        internal static string InstallDir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_INSTALL_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = AppContext.BaseDirectory;
                }
                return dir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }
        }

        /// <summary>
        /// Fills folder with the install folder of the app and returns its length (0 on failure).
        /// </summary>
        public static uint GetAppInstallDir(AppId_t appID, out string pchFolder, uint cchFolderBufferSize)
        {
            pchFolder = InstallDir;
            return (uint)pchFolder.Length;
        }
    }
}
