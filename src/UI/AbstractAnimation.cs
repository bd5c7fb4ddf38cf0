/*
 * Base for one named animation of a UI object, whose subclasses hold its sprites.
 * GetSpriteFromAnimName builds the resource name and loads it, falling back to the object's
 * default sprite.
 */
using UnityEngine;

namespace Priravia.UI
{
    public abstract class AbstractAnimation
    {
        protected AbstractAnimation(string objectName, string name)
        {
            this.ObjectName = objectName;
            this.Name = name;
        }

        protected string ObjectName { get; private set; }
        public string Name { get; private set; }

        public abstract void LoadSprites();

        public abstract Sprite this[bool selected]
        {
            get;
        }

        protected Sprite GetSpriteFromAnimName(string additionalInfo = "")
        {
            // Builds ObjectName_Name plus the suffix, or ObjectName plus the suffix for an unnamed
            // animation; for example, object Play, name Big and suffix _On give Play_Big_On.
            string spriteName = (this.Name != string.Empty) ? (this.ObjectName + "_" + this.Name + additionalInfo) : (this.ObjectName + additionalInfo);

            Sprite sprite = Resources.Load<Sprite>(spriteName);
            // On a miss it loads ObjectName_Default. If that also misses, it logs a warning and
            // returns null.
            if (sprite == null)
            {
                string defaultSpriteName = this.ObjectName + "_Default";
                sprite = Resources.Load<Sprite>(defaultSpriteName);
                if (sprite == null)
                    Debug.LogWarning("Warning: couldn't find sprite for " + spriteName + " or " + defaultSpriteName + ".");
            }
            return sprite;
        }
    }
}
