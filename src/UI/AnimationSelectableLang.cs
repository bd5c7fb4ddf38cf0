/*
 * Animation holding an off/on sprite pair for each language, loaded with suffixes such as "_Off_"
 * plus the language name. The indexer takes the pair for the current language option, then index 1
 * when selected and 0 otherwise.
 */
using System.Collections.Generic;

using Priravia.Engine.Options;

using UnityEngine;

namespace Priravia.UI
{
    public class AnimationSelectableLang : AbstractAnimation
    {
        private readonly Dictionary<Lang, Sprite[]> sprites = new Dictionary<Lang, Sprite[]>(Enumeration<Lang>.List.Count);

        public AnimationSelectableLang(string objectName, string name) : base(objectName, name)
        {
        }

        public override void LoadSprites()
        {
            foreach (Lang lang in Enumeration<Lang>.List)
            {
                this.sprites.Add(lang,
                new Sprite[]
                {
                    this.GetSpriteFromAnimName("_Off_" + lang.Name),
                    this.GetSpriteFromAnimName("_On_" + lang.Name)
                });
            }
        }

        public override Sprite this[bool selected]
        {
            get
            {
                // Must follow LoadSprites: the dictionary starts empty, and looking up a missing
                // language throws.
                return this.sprites[Option<Lang>.CurrentValue][selected ? 1 : 0];
            }
        }
    }
}
