/*
 * Base clickable button. A pointer click and a direct OnClick call both post the configured click
 * sound on the button's object, when one is set, before running the subclass's Do1_OnClick. It
 * also holds shared button sprite path and size constants and an observable name for the current
 * animation.
 */
using UnityEngine.EventSystems;

namespace Priravia.UI
{
    public abstract class AbstractButton : AbstractClickable
    {
        protected const string BUTTON_SPRITE_DIR = "Images/UI/Buttons/";
        protected const int SQUARE_BUTTON_SIZE = 32;
        protected const int MAIN_MENU_BUTTON_WIDTH = 500;
        protected const int MAIN_MENU_BUTTON_HEIGHT = 100;

        [UnityEngine.SerializeField]
        protected string onClickSound = string.Empty;

        public readonly Observable<string> CurrentAnimation = new ObservableString(string.Empty);

        protected virtual void Awake() { }

        protected virtual void OnDestroy() { }

        protected sealed override void OnClick(PointerEventData eventData)
        {
            this.OnClick();
        }

        public void OnClick()
        {
            this.EmitClickSound();
            this.Do1_OnClick();
        }

        protected abstract void Do1_OnClick();

        protected void EmitClickSound()
        {
            if (this.canEmitSoundOnClick())
            {
                Fabric.EventManager.Instance.PostEvent(this.onClickSound, this.gameObject);
            }
        }

        /// <summary>
        /// Subclasses can override this to change when the sound plays; by default an empty
        /// onClickSound means silence.
        /// </summary>
        protected virtual bool canEmitSoundOnClick()
        {
            return this.onClickSound != string.Empty;
        }
    }
}
