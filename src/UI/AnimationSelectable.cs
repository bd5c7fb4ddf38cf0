/*
 * Animation with an off sprite at index 0 and an on sprite at index 1, loaded with the _Off and
 * _On suffixes. The indexer picks between them by the selected flag, and both are null until
 * LoadSprites runs.
 */
using UnityEngine;

namespace Priravia.UI
{
    public class AnimationSelectable : AbstractAnimation
    {
        private readonly Sprite[] sprites = new Sprite[2];

        public AnimationSelectable(string objectName, string name) : base(objectName, name)
        {
        }

        public override void LoadSprites()
        {
            this.sprites[0] = this.GetSpriteFromAnimName("_Off");
            this.sprites[1] = this.GetSpriteFromAnimName("_On");
        }

        public override Sprite this[bool selected]
        {
            get
            {
                return this.sprites[selected ? 1 : 0];
            }
        }
    }
}
