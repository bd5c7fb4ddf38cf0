/*
 * Plain sprite controller over an AnimListLang that redraws when LangUpdateManager raises
 * LangChanged. The second index is always false, where the selectable controllers pass the
 * Selected value.
 */
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using UnityEngine;

namespace Priravia.UI
{
    public class SpriteControllerLang : AbstractGenericSpriteController<AnimListLang>
    {
        public SpriteControllerLang(AbstractSpriteUpdater spriteUpdater, SpriteControllerInfo info, Observable<string> observableAnim) : base(spriteUpdater, info, observableAnim)
        {
            // The subscription happens after the base constructor has already drawn the first
            // sprite.
            TmpSingleton<LangUpdateManager>.Instance.LangChanged += this.UpdateSprite;
        }

        protected override AnimListLang CreateAnimList(string buttonName, string[] animationNames)
        {
            return new AnimListLang(buttonName, animationNames);
        }

        protected override Sprite GetCurrentSprite()
        {
            return this.animList[this.CurrentAnimation, false];
        }
    }
}
