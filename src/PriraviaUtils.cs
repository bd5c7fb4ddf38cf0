using UnityEngine;

namespace Priravia
{
    /// <summary>
    /// Small helpers used where a value is written as a constant: colours from 0-255 components
    /// and directions from angles.
    /// </summary>
    public static class PriraviaUtils
    {
        /// <summary>
        /// Builds a colour from 0-255 components, as in an image editor; (255, 127, 0) is orange.
        /// </summary>
        public static Color Color(int r, int g, int b, int a = 255)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        /// <summary>
        /// Unit vector pointing at the angle (degrees, 0 along +x, counterclockwise): 90 gives (0,
        /// 1).
        /// </summary>
        public static Vector2 DegreeToVector2(float angle)
        {
            float radians = angle * Mathf.Deg2Rad;
            return new Vector2(Mathf.Cos(radians), Mathf.Sin(radians));
        }
    }
}
