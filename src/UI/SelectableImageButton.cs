/*
 * Selectable button drawn by a canvas sprite: the constructor keeps the sprite info until Awake
 * builds the controller from it, then drops the reference.
 */
namespace Priravia.UI
{
    public abstract class SelectableImageButton : SelectableButton
    {
        private SpriteControllerInfo constructorInfo;

        protected SelectableImageButton(SpriteControllerInfo info) : base()
        {
            constructorInfo = info;
        }

        protected sealed override void Awake()
        {
            new SpriteControllerSelectable(new SpriteUpdaterCanvas(gameObject), constructorInfo, CurrentAnimation, Selected);
            constructorInfo = null;
        }
    }
}
