/*
 * Selectable sprite controller backed by an AnimListSelectable; the sprite lookup by animation and
 * Selected comes from AbstractSelectableSpriteController.
 */
using Priravia.Engine.Core;

namespace Priravia.UI
{
    public class SpriteControllerSelectable : AbstractSelectableSpriteController<AnimListSelectable>
    {
        public SpriteControllerSelectable(AbstractSpriteUpdater spriteUpdater, SpriteControllerInfo info, Observable<string> observableAnim, Observable<bool> selected) : base(spriteUpdater, info, observableAnim, selected)
        {

        }

        /// <summary>
        /// Called only when no list is cached for buttonName yet.
        /// </summary>
        protected override AnimListSelectable CreateAnimList(string buttonName, string[] animationNames)
        {
            return new AnimListSelectable(buttonName, animationNames);
        }
    }
}
