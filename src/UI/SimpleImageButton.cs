/*
 * Button whose Awake builds a SpriteControllerSimple from the constructor's sprite info, then
 * calls Do1_Awake for subclasses. With the parameterless constructor the info stays null and no
 * sprite controller is made.
 */
namespace Priravia.UI
{
    public abstract class SimpleImageButton : AbstractButton
    {
        private SpriteControllerInfo constructorInfo;
        protected SimpleImageButton() { }
        protected SimpleImageButton(SpriteControllerInfo info) { this.constructorInfo = info; }

        protected sealed override void Awake()
        {
            if (this.constructorInfo != null)
            {
                new SpriteControllerSimple(new SpriteUpdaterCanvas(this.gameObject), this.constructorInfo, this.CurrentAnimation);
                this.constructorInfo = null;
            }

            this.Do1_Awake();
        }

        protected virtual void Do1_Awake()
        {
        }
    }
}
