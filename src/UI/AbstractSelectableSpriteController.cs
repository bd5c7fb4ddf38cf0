/*
 * Picks the sprite by animation name and by the Selected value, and redraws when either changes.
 */
using Priravia.Engine.Core;
using UnityEngine;

namespace Priravia.UI
{
    public abstract class AbstractSelectableSpriteController<T> : AbstractGenericSpriteController<T> where T : IAnimList
    {
        /// <summary>
        /// Field initializers run before the base constructor, so its first draw reads this false
        /// value. The constructor then swaps in the caller's observable and redraws.
        /// </summary>
        protected readonly Observable<bool> Selected = new ObservableBool(false);

        protected AbstractSelectableSpriteController(AbstractSpriteUpdater spriteUpdater, SpriteControllerInfo info, Observable<string> observableAnim, Observable<bool> selected) : base(spriteUpdater, info, observableAnim)
        {
            this.Selected = selected.Register(UpdateSprite);
            this.UpdateSprite();
        }

        protected override Sprite GetCurrentSprite()
        {
            return this.animList[this.CurrentAnimation, this.Selected];
        }
    }
}
