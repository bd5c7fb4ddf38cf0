// Stand-in for the Unity engine: Image, a UI image keeping its sprite and colour (nothing is drawn).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [SerializeField] private Sprite spriteValue;
        private Sprite overrideSpriteValue;

        public Sprite sprite
        {
            get { return spriteValue; }
            set { spriteValue = value; }
        }

        /// <summary>Shown instead of sprite while set; reads back sprite when none is set.</summary>
        public Sprite overrideSprite
        {
            get { return overrideSpriteValue != null ? overrideSpriteValue : spriteValue; }
            set { overrideSpriteValue = value; }
        }
    }
}
