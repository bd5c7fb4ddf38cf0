// Stand-in for the Unity engine: SpriteRenderer, a component drawing a sprite; it keeps what is set on it.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        /// <summary>Tint, white until set.</summary>
        public Color color { get; set; } = Color.white;

        public bool flipX { get; set; }

        /// <summary>Drawn size in local units, for tiled and sliced sprites.</summary>
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
    }
}
