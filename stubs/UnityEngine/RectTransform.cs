// Stand-in for the Unity engine: RectTransform, the Transform of a UI object, keeping its rectangle's settings.
namespace UnityEngine
{
    /// <summary>
    /// Keeps the anchors, pivot, anchored position and size the code sets; no layout is computed.
    /// Anchors and pivot are fractions of the parent's and of its own rectangle, (0, 0) being the
    /// lower left corner.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>Position of the pivot relative to the anchors.</summary>
        public Vector2 anchoredPosition { get; set; }

        /// <summary>Size of the rectangle beyond the distance between its anchors; its size when the anchors meet.</summary>
        public Vector2 sizeDelta { get; set; }
    }
}
