// Stand-in for the Unity engine: Application, the running program (desktop build, not the editor).
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor => false;

        public static bool isMobilePlatform => false;

        public static bool runInBackground { get; set; }

        /// <summary>The save folder: the environment variable GAME_DATA_DIR, or a folder under the
        /// system temp dir; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The language of the current UI culture (English when none is set).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && !culture.Equals(CultureInfo.InvariantCulture)) culture = culture.Parent;
                if (culture.Equals(CultureInfo.InvariantCulture)) return SystemLanguage.English;
                string language = culture.EnglishName.Split(' ')[0];
                return Enum.TryParse(language, out SystemLanguage result) ? result : SystemLanguage.Unknown;
            }
        }

        /// <summary>Ends the frame loop: OnApplicationQuit is sent at the end of the frame and
        /// EngineLoop.Run returns.</summary>
        public static void Quit() => EngineLoop.RequestQuit();
    }
}
