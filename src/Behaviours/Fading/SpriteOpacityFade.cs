/*
 * Fades a sprite renderer's opacity between serialized bounds, which the setters clamp to 0..1.
 * The renderer is fetched in Awake, and RequireComponent makes sure one is present on the object.
 */
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
    /// <summary>
    /// A fade that increases or decreases the opacity of a sprite renderer.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    [DisallowMultipleComponent]
    public class SpriteOpacityFade : AbstractOpacityFade
    {
        [SerializeField, Range(0, 1)]
        private float minOpacity = 0.0f;

        [SerializeField, Range(0, 1)]
        private float maxOpacity = 1.0f;

        private SpriteRenderer spriteRenderer;

        public override float MinValue
        {
            get { return minOpacity; }
            set { minOpacity = Mathf.Clamp01(value); }
        }

        public override float MaxValue
        {
            get { return maxOpacity; }
            set { maxOpacity = Mathf.Clamp01(value); }
        }

        public override float CurrentValue
        {
            // CurrentValue reads and writes the cached renderer, so it works only after Do2_Awake
            // has filled spriteRenderer.
            get { return spriteRenderer.GetOpacity(); }
            set { spriteRenderer.SetOpacity(value); }
        }

        protected sealed override void Do2_Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }
}
