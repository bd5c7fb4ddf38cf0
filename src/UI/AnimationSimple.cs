/*
 * Animation with a single sprite loaded with no suffix. The indexer returns it for both selected
 * states, and it is null until LoadSprites runs.
 */
using UnityEngine;

namespace Priravia.UI
{
    public class AnimationSimple : AbstractAnimation
    {
        private Sprite sprite;

        public AnimationSimple(string objectName, string name) : base(objectName, name)
        {
        }

        public override void LoadSprites()
        {
            this.sprite = this.GetSpriteFromAnimName();
        }

        public override Sprite this[bool selected]
        {
            get
            {
                return this.sprite;
            }
        }
    }
}
