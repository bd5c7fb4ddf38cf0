/*
 * Selectable sprite controller backed by an AnimListSelectableLang that also redraws when
 * LangUpdateManager raises LangChanged. The sprite lookup by animation and Selected is inherited.
 */
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;

namespace Priravia.UI
{
    public class SpriteControllerSelectableLang : AbstractSelectableSpriteController<AnimListSelectableLang>
    {
        public SpriteControllerSelectableLang(AbstractSpriteUpdater spriteUpdater, SpriteControllerInfo info, Observable<string> observableAnim, Observable<bool> selected) : base(spriteUpdater, info, observableAnim, selected)
        {
            TmpSingleton<LangUpdateManager>.Instance.LangChanged += this.UpdateSprite;
        }

        /// <summary>
        /// Called only when no list is cached for buttonName yet.
        /// </summary>
        protected override AnimListSelectableLang CreateAnimList(string buttonName, string[] animationNames)
        {
            return new AnimListSelectableLang(buttonName, animationNames);
        }
    }
}
