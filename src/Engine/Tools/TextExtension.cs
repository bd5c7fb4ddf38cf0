/*
 * Gets and sets the alpha of a UI Text colour, clamped to 0..1, and keeps the RGB.
 */
using UnityEngine;
using UnityEngine.UI;
using Priravia.Engine.Core;

namespace Priravia.Engine.Tools
{
    public static class TextExtension
    {
        public static float GetOpacity(this Text text)
        {
            return text.color.a;
        }

        public static void SetOpacity(this Text text, float opacity)
        {
            Color color = text.color;
            color.a = Mathf.Clamp01(opacity);
            text.color = color;
        }
    }
}
