using UnityEngine;

namespace Priravia.Behaviours.Fading
{
    /// <summary>
    /// A scale fade that is linked to local scale of an object (uniform axis: width == height).
    /// When the fade's <see cref="CurrentValue"/> reaches <see cref="MaxValue"/>, the object will have the same local scale as it had when the game started (In play mode, not edit mode).
    /// @see SizeFade
    /// </summary>
    [DisallowMultipleComponent]
    public class SizeUniformFade : AbstractFloatFade
    {
        /// <summary>
        /// The serialized default of 0 is below MIN_SCALE; only values set through MinValue are
        /// clamped.
        /// </summary>
        [SerializeField]
        private float minValue = 0.0f;

        [SerializeField]
        private float maxValue = 1.0f;

        public override float MinValue
        {
            get { return minValue; }
            set { minValue = Mathf.Max(MIN_SCALE, value); }
        }

        public override float MaxValue
        {
            get { return maxValue; }
            set { maxValue = Mathf.Max(MIN_SCALE, value); }
        }

        public override float CurrentValue
        {
            // Reads x only, on the assumption the scale is uniform; setting writes the same value
            // to all three axes, z included.
            get { return transform.localScale.x; }
            set { transform.localScale = new Vector3(value, value, value); }
        }
    }
}
