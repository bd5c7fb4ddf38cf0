/*
 * Sprite controller backed by an AnimListSimple that looks the sprite up by animation name alone,
 * passing false as the second index.
 */
using Priravia.Engine.Core;
using UnityEngine;

namespace Priravia.UI
{
    public class SpriteControllerSimple : AbstractGenericSpriteController<AnimListSimple>
    {
        public SpriteControllerSimple(AbstractSpriteUpdater spriteUpdater, SpriteControllerInfo info, Observable<string> observableAnim) : base(spriteUpdater, info, observableAnim)
        {

        }

        /// <summary>
        /// Called only when no list is cached for buttonName yet.
        /// </summary>
        protected override AnimListSimple CreateAnimList(string buttonName, string[] animationNames)
        {
            return new AnimListSimple(buttonName, animationNames);
        }

        protected override Sprite GetCurrentSprite()
        {
            return this.animList[this.CurrentAnimation, false];
        }
    }
}
