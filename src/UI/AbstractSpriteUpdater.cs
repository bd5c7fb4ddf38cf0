/*
 * Interface to a drawable object: it sets the object's sprite and reads or writes its size.
 */
using UnityEngine;

namespace Priravia.UI
{
    public abstract class AbstractSpriteUpdater
    {
        public abstract Vector2 Size { get; set; }

        public abstract void SetSprite(Sprite sprite);
    }
}
