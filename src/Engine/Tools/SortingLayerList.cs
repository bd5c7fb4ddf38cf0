/*
 * String constants for sorting layer names, numbered L00 to L16 in their identifiers. A value must
 * match a sorting layer defined in the project exactly, spaces included, to refer to it.
 */
namespace Priravia.Engine.Tools
{
    public class SortingLayerList
    {
        public const string L00_Default = "Default";
        public const string L01_Background = "Background";
        public const string L02_BackgroundObjects = "Background Objects";
        /// <summary>
        /// In this numbering the cutscene fades are lettered C, B, A going upward. Fade C sits
        /// below the actors, and fade A sits above the cutscene foreground.
        /// </summary>
        public const string L03_CutsceneFadeC = "Cutscene Fade C";
        public const string L04_ObjectsBehindPlatforms = "Objects Behind Platforms";
        public const string L05_Actors = "Actors";
        public const string L06_Platforms = "Platforms";
        public const string L07_Scenery = "Scenery";
        public const string L08_ObjectsBeforePlatforms = "Objects Before Platforms";
        public const string L09_Effects = "Effects";
        public const string L10_ForegroundText = "Foreground Text";
        public const string L11_CutsceneFadeB = "Cutscene Fade B";
        public const string L12_CutsceneForeground = "Cutscene Foreground";
        public const string L13_CutsceneFadeA = "Cutscene Fade A";
        public const string L14_UIBackground = "UI Background";
        public const string L15_UI = "UI";
        /// <summary>
        /// Fade is numbered after UI, so it sits above the UI layers in this list.
        /// </summary>
        public const string L16_Fade = "Fade";
    }
}
