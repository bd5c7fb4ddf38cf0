/*
 * Fades a UI Image's opacity between serialized bounds that the setters clamp to 0..1. The Image
 * is fetched in Awake, and RequireComponent keeps one on the object.
 */
using Priravia.Engine.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Priravia.Behaviours.Fading
{
    /// <summary>
    /// A fade that increases or decreases the opacity of a UI image.
    /// </summary>
    [RequireComponent(typeof(Image))]
    [DisallowMultipleComponent]
    public class UiImageOpacityFade : AbstractFloatFade
    {
        [SerializeField, Range(0, 1)]
        private float minValue = 0.0f;

        [SerializeField, Range(0, 1)]
        private float maxValue = 1.0f;

        private Image image;

        public override float MinValue
        {
            get { return minValue; }
            set { minValue = Mathf.Clamp01(value); }
        }

        public override float MaxValue
        {
            get { return maxValue; }
            set { maxValue = Mathf.Clamp01(value); }
        }

        public override float CurrentValue
        {
            get { return image.GetOpacity(); }
            // Works only after Do2_Awake has cached image; before that, the field is still
            // unassigned.
            set { image.SetOpacity(value); }
        }

        protected sealed override void Do2_Awake()
        {
            image = GetComponent<Image>();
        }
    }
}
