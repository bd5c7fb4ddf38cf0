// Stand-in for the Unity engine: Text, a UI text keeping its string, font, size and alignment (nothing is drawn).
using System;

namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        /// <summary>Width of a character as a fraction of the font size, used to estimate the text's width.</summary>
        private const float CHARACTER_WIDTH = 0.5f;

        private string textValue = string.Empty;

        /// <summary>Never null: setting null keeps an empty string.</summary>
        public string text
        {
            get { return textValue; }
            set { textValue = value ?? string.Empty; }
        }

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public TextAnchor alignment { get; set; }

        /// <summary>
        /// Width the text needs on one line: no font is measured here, so every character of the
        /// longest line counts for half the font size.
        /// </summary>
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in textValue.Split('\n'))
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * fontSize * CHARACTER_WIDTH;
            }
        }
    }
}
