/*
 * Animation with one sprite per language, loaded with "_" plus the language name as suffix. The
 * indexer ignores selection and returns the sprite for the current language option.
 */
using System.Collections.Generic;

using Priravia.Engine.Options;

using UnityEngine;

namespace Priravia.UI
{
    public class AnimationLang : AbstractAnimation
    {
        private readonly Dictionary<Lang, Sprite> sprites = new Dictionary<Lang, Sprite>(Enumeration<Lang>.List.Count);

        public AnimationLang(string objectName, string name) : base(objectName, name)
        {
        }

        public override void LoadSprites()
        {
            foreach (Lang lang in Enumeration<Lang>.List)
                this.sprites.Add(lang, this.GetSpriteFromAnimName("_" + lang.Name));
        }

        public override Sprite this[bool selected]
        {
            get
            {
                return this.sprites[Option<Lang>.CurrentValue];
            }
        }
    }
}
