/*
 * Drives a sprite from a named animation list. The constructor takes or creates a list cached per
 * object name, starts on the first animation name and draws once. Later values of the observable
 * go through the CurrentAnimation setter, which accepts only names the list has and then redraws.
 */
using Priravia.Engine.Core;
using UnityEngine;

namespace Priravia.UI
{
    public abstract class AbstractGenericSpriteController<T> : AbstractSpriteController where T : IAnimList
    {
        private string objectName;
        private string currentAnimation;
        private readonly Observable<string> observableAnim;
        protected readonly T animList;

        protected AbstractGenericSpriteController(AbstractSpriteUpdater spriteUpdater, SpriteControllerInfo info, Observable<string> observableAnim) : base(spriteUpdater)
        {
            this.objectName = info.objectName;
            // With no animation names the start is the empty string, and it is not checked against
            // the list.
            this.currentAnimation = (info.animationNames.Length > 0) ? info.animationNames[0] : string.Empty;
            this.observableAnim = observableAnim.Register(this.OnAnimationChanged);

            // The first controller for a name creates the list from its own names and later ones
            // reuse it. The cached list must be of type T or the cast below throws.
            if (!animLists.ContainsKey(this.objectName))
            {
                animLists.Add(this.objectName, this.CreateAnimList(this.objectName, info.animationNames));
            }

            this.animList = (T)animLists[this.objectName];
            this.animList.Init();

            // The subclasses' GetCurrentSprite reads animList and currentAnimation, so both are
            // set before this call.
            base.UpdateSprite();

            if (info.setSize)
            {
                base.Size = info.size;
            }
        }

        protected abstract T CreateAnimList(string buttonName, params string[] animationNames);

        protected string CurrentAnimation
        {
            get
            {
                return this.currentAnimation;
            }

            set
            {
                if (this.currentAnimation != value)
                {
                    if (this.animList.HasAnim(value))
                    {
                        this.currentAnimation = value;
                        base.UpdateSprite();
                    }
                    else
                    {
                        Debug.LogError(this.objectName + " doesn't have a '" + value + "' animation.");
                    }
                }
            }
        }

        private void OnAnimationChanged()
        {
            this.CurrentAnimation = this.observableAnim;
        }
    }
}
