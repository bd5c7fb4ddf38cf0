using UnityEngine;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.Fading
{
    /// <summary>
    /// A scale fade that is relative to the dimensions of the object (width x height).
    /// When the fade's <see cref="CurrentValue"/> reaches <see cref="MaxValue"/>, the object will have the same width and height as it had in edit mode.
    /// @see SizeFade
    /// </summary>
    [DisallowMultipleComponent]
    public class Resize : AbstractVector2Fade
    {
        [SerializeField]
        private float minWidth = 0.01f;

        [SerializeField]
        private float minHeight = 0.01f;

        [SerializeField]
        private float maxWidth = 1.0f;

        [SerializeField]
        private float maxHeight = 1.0f;

        /// <summary>
        /// The setters clamp each axis to at least MIN_SCALE, but the serialized defaults and
        /// inspector values are not clamped.
        /// </summary>
        public override Vector2 MinValue
        {
            get { return new Vector2(minWidth, minHeight); }
            set
            {
                minWidth = Mathf.Max(MIN_SCALE, value.x);
                minHeight = Mathf.Max(MIN_SCALE, value.y);
            }
        }

        public override Vector2 MaxValue
        {
            get { return new Vector2(maxWidth, maxHeight); }
            set
            {
                maxWidth = Mathf.Max(MIN_SCALE, value.x);
                maxHeight = Mathf.Max(MIN_SCALE, value.y);
            }
        }

        public override Vector2 CurrentValue
        {
            // Only x and y of the local scale are driven; z is left as it is.
            get { return transform.localScale; }
            set { transform.SetLocalScale2D(value.x, value.y); }
        }
    }
}
