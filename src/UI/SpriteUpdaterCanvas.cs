/*
 * Draws on a UI Image: the sprite goes to overrideSprite, and Size is the RectTransform's
 * sizeDelta.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Priravia.UI
{
    public class SpriteUpdaterCanvas : AbstractSpriteUpdater
    {
        private Image image;

        public SpriteUpdaterCanvas(GameObject obj)
        {
            this.image = obj.GetComponent<Image>();
            // Resetting the scale to one keeps it from multiplying the size set through sizeDelta.
            this.image.rectTransform.localScale = Vector3.one;
        }

        public sealed override Vector2 Size
        {
            get
            {
                return this.image.rectTransform.sizeDelta;
            }

            set
            {
                this.image.rectTransform.sizeDelta = value;
            }
        }

        public sealed override void SetSprite(Sprite sprite)
        {
            // overrideSprite is shown in place of the Image's own sprite, which is left unchanged.
            this.image.overrideSprite = sprite;
        }
    }
}
