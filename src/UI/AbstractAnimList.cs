/*
 * Name-keyed collection of sprite animations for one UI object. The constructor builds one
 * animation per name through the subclass's AnimFromName, or a single unnamed animation when no
 * names are given. Init loads every animation's sprites once. The indexer returns the sprite for a
 * name and selected state, or null for an unknown name.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Priravia.UI
{
    public abstract class AbstractAnimList<T> : IAnimList
        where T : AbstractAnimation
    {
        private readonly Dictionary<string, T> animations = new Dictionary<string, T>();
        private bool initialized;

        protected AbstractAnimList(string objectName, params string[] animationNames)
        {
            if (animationNames.Length > 0)
            {
                foreach (string name in animationNames)
                    this.AddAnimation(objectName, name);
            }
            else
                this.AddAnimation(objectName, string.Empty);
        }

        public Sprite this[string name, bool selected = false]
        {
            get
            {
                if (this.HasAnim(name))
                    return this.animations[name][selected];
                else
                    return null;
            }
        }

        public void Init()
        {
            if (!initialized)
            {
                this.initialized = true;
                foreach (T anim in this.animations.Values)
                    anim.LoadSprites();
            }
        }

        public bool HasAnim(string animName)
        {
            return this.animations.ContainsKey(animName);
        }

        private void AddAnimation(string objectName, string animName)
        {
            T anim = this.AnimFromName(objectName, animName);
            // Keyed by the animation's own Name; Dictionary.Add throws on a repeated name.
            this.animations.Add(anim.Name, anim);
        }

        protected abstract T AnimFromName(string objectName, string animName);
    }
}
