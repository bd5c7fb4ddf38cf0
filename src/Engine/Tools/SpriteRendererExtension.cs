/*
 * Three pairs of alpha accessors for a SpriteRenderer: its colour, its own material and its shared
 * material. Each setter copies the colour, clamps alpha to 0..1 and assigns the colour back.
 */
using UnityEngine;
using Fabric;
using Priravia.Engine.Core;

namespace Priravia.Engine.Tools
{
    public static class SpriteRendererExtension
    {
        public static float GetOpacity(this SpriteRenderer spriteRenderer)
        {
            return spriteRenderer.color.a;
        }

        public static void SetOpacity(this SpriteRenderer spriteRenderer, float opacity)
        {
            Color color = spriteRenderer.color;
            color.a = Mathf.Clamp01(opacity);
            spriteRenderer.color = color;
        }

        public static float GetMaterialOpacity(this SpriteRenderer spriteRenderer)
        {
            // Reading .material makes a per-renderer copy of the material on first use, so changes
            // affect only this renderer.
            return spriteRenderer.material.color.a;
        }

        public static void SetMaterialOpacity(this SpriteRenderer spriteRenderer, float opacity)
        {
            Color color = spriteRenderer.material.color;
            color.a = Mathf.Clamp01(opacity);
            spriteRenderer.material.color = color;
        }

        public static float GetSharedMaterialOpacity(this SpriteRenderer spriteRenderer)
        {
            // sharedMaterial is the material used by every renderer that references it, so a
            // change here shows on all of them.
            return spriteRenderer.sharedMaterial.color.a;
        }

        public static void SetSharedMaterialOpacity(this SpriteRenderer spriteRenderer, float opacity)
        {
            Color color = spriteRenderer.sharedMaterial.color;
            color.a = Mathf.Clamp01(opacity);
            spriteRenderer.sharedMaterial.color = color;
        }
    }
}
