/*
 * Base for canvas images with named animations. Each subclass passes its sprite info through its
 * parameterless constructor. Awake builds a SpriteControllerSimple that follows CurrentAnimation,
 * then drops the info.
 */
using UnityEngine;

namespace Priravia.UI
{
    public abstract class AnimatedUiImage : MonoBehaviour
    {
        private SpriteControllerInfo constructorInfo;
        public readonly Observable<string> CurrentAnimation = new ObservableString(string.Empty);

        protected AnimatedUiImage(SpriteControllerInfo info)
        {
            this.constructorInfo = info;
        }

        protected void Awake()
        {
            new SpriteControllerSimple(new SpriteUpdaterCanvas(this.gameObject), this.constructorInfo, this.CurrentAnimation);
            this.constructorInfo = null;

            this.Do1_Awake();
        }

        protected virtual void Do1_Awake()
        {
        }
    }
}
