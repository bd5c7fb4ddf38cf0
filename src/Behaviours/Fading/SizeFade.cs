using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
    /// <summary>
    /// A scale fade that is linked to local scale of an object.
    /// When the fade's <see cref="CurrentValue"/> reaches <see cref="MaxValue"/>, the object will have the same local scale as it had when the game started (In play mode, not edit mode).
    /// @see Resize
    /// </summary>
    [DisallowMultipleComponent]
    public class SizeFade : AbstractVector2Fade
    {
        [SerializeField]
        private Vector2 minValue = new Vector2(0.01f, 0.01f);

        [SerializeField]
        private Vector2 maxValue = Vector2.one;

        public override Vector2 MinValue
        {
            get { return minValue; }
            // Each axis is clamped to at least MIN_SCALE; a zero scale could not be faded back
            // out.
            set { minValue = new Vector2(Mathf.Max(MIN_SCALE, value.x), Mathf.Max(MIN_SCALE, value.y)); }
        }

        public override Vector2 MaxValue
        {
            get { return maxValue; }
            set { maxValue = new Vector2(Mathf.Max(MIN_SCALE, value.x), Mathf.Max(MIN_SCALE, value.y)); }
        }

        public override Vector2 CurrentValue
        {
            get { return transform.localScale; }
            set { transform.SetLocalScale2D(value.x, value.y); }
        }
    }
}
