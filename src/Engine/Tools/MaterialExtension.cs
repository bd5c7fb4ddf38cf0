/*
 * Reads and writes only the alpha of a material's main colour and keeps its RGB.
 */
using UnityEngine;
using Fabric;
using Priravia.Engine.Core;

namespace Priravia.Engine.Tools
{
    public static class MaterialExtension
    {
        public static float GetOpacity(this Material material)
        {
            return material.color.a;
        }

        public static void SetOpacity(this Material material, float opacity)
        {
            Color color = material.color;
            // Color is a struct, so it is copied, changed and assigned back. Opacity is clamped,
            // so 1.5 becomes 1.
            color.a = Mathf.Clamp01(opacity);
            material.color = color;
        }
    }
}
