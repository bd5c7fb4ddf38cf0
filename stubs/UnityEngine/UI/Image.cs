// Stand-in for the Unity engine: Image, a UI image keeping the sprite shown on it (nothing is drawn).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        /// <summary>Shown instead of the image's own sprite while set.</summary>
        public Sprite overrideSprite { get; set; }
    }
}
