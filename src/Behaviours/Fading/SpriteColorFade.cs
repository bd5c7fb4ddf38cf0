using UnityEngine;

namespace Priravia.Behaviours.Fading
{
    /// <summary>
    /// A fade that increases or decreases the color of a sprite renderer.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    [DisallowMultipleComponent]
    public class SpriteColorFade : AbstractColorFade
    {
        /// <summary>
        /// Filled in Do2_Awake; RequireComponent makes sure a SpriteRenderer is present.
        /// </summary>
        private SpriteRenderer spriteRenderer;

        public override Color CurrentValue
        {
            get { return spriteRenderer.color; }
            set { spriteRenderer.color = value; }
        }

        protected sealed override void Do2_Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }
}
