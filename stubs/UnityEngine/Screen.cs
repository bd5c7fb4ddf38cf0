// Stand-in for the Unity engine: Screen and Resolution, the game window's size and mode, kept as set.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Resolution pairs a width and a height; Screen offers a fixed list of six resolutions and
    /// starts at 1920 by 1080. SetResolution changes the size at once, whereas Unity applies it
    /// only when the frame ends.
    /// </summary>
    [Serializable]
    public struct Resolution
    {
        public int width;
        public int height;

        public override string ToString() => width + " x " + height;
    }

    public static class Screen
    {
        private static readonly Resolution[] available =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1366, height = 768 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 },
            new Resolution { width = 2560, height = 1440 },
            new Resolution { width = 3840, height = 2160 },
        };

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        /// <summary>The resolutions the display offers, smallest first.</summary>
        public static Resolution[] resolutions => (Resolution[])available.Clone();

        public static Resolution currentResolution => new Resolution { width = width, height = height };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
}
