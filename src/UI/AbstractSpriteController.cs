/*
 * Base for sprite controllers. UpdateSprite asks the subclass for the current sprite, hands it to
 * the updater that owns the on-screen object, then calls the Do1_UpdateSprite hook. Size reads and
 * writes through the same updater.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.UI
{
    public abstract class AbstractSpriteController
    {
        protected static readonly Dictionary<string, IAnimList> animLists = new Dictionary<string, IAnimList>(42);
        private readonly AbstractSpriteUpdater spriteUpdater;

        protected AbstractSpriteController(AbstractSpriteUpdater spriteUpdater)
        {
            this.spriteUpdater = spriteUpdater;
        }

        public Vector2 Size
        {
            get { return this.spriteUpdater.Size; }
            set { this.spriteUpdater.Size = value; }
        }

        protected void UpdateSprite()
        {
            this.spriteUpdater.SetSprite(this.GetCurrentSprite());
            this.Do1_UpdateSprite();
        }

        protected abstract Sprite GetCurrentSprite();

        protected virtual void Do1_UpdateSprite() { }
    }
}
