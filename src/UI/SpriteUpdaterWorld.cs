/*
 * Draws on a world SpriteRenderer: SetSprite sets its sprite, and Size maps to the transform's
 * local scale.
 */
using UnityEngine;

namespace Priravia.UI
{
    public class SpriteUpdaterWorld : AbstractSpriteUpdater
    {
        private SpriteRenderer spriteRenderer;

        public SpriteUpdaterWorld(GameObject obj)
        {
            this.spriteRenderer = obj.GetComponent<SpriteRenderer>();
        }

        public sealed override Vector2 Size
        {
            get
            {
                // The cast drops the z scale.
                return (Vector2)this.spriteRenderer.transform.localScale;
            }

            set
            {
                // z is fixed at 1, so only x and y scale the sprite.
                this.spriteRenderer.transform.localScale = new Vector3(value.x, value.y, 1);
            }
        }

        public sealed override void SetSprite(Sprite sprite)
        {
            this.spriteRenderer.sprite = sprite;
        }
    }
}
