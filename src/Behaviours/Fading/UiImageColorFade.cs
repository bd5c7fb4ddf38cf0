using UnityEngine;
using UnityEngine.UI;

namespace Priravia.Behaviours.Fading
{
    /// <summary>
    /// A fade that increases or decreases the color of a UI image.
    /// </summary>
    [RequireComponent(typeof(Image))]
    [DisallowMultipleComponent]
    public class UiImageColorFade : AbstractColorFade
    {
        /// <summary>
        /// Filled in Do2_Awake; RequireComponent makes sure an Image is present.
        /// </summary>
        private Image image;

        public override Color CurrentValue
        {
            get { return image.color; }
            set { image.color = value; }
        }

        protected sealed override void Do2_Awake()
        {
            image = GetComponent<Image>();
        }
    }
}
