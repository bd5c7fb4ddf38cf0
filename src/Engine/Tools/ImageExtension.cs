using UnityEngine;
using UnityEngine.UI;

namespace Priravia.Engine.Tools
{
    /// <summary>
    /// Opacity is the alpha of the UI Image color, clamped to 0..1 when set.
    /// </summary>
    public static class ImageExtension
    {
        public static float GetOpacity(this Image image)
        {
            return image.color.a;
        }

        public static void SetOpacity(this Image image, float opacity)
        {
            Color color = image.color;
            color.a = Mathf.Clamp01(opacity);
            image.color = color;
        }
    }
}
