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
        [SerializeField] private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 anchoredPositionValue;
        [SerializeField] private Vector2 sizeDeltaValue;

        public Vector2 anchorMin
        {
            get { return anchorMinValue; }
            set { anchorMinValue = value; }
        }

        public Vector2 anchorMax
        {
            get { return anchorMaxValue; }
            set { anchorMaxValue = value; }
        }

        public Vector2 pivot
        {
            get { return pivotValue; }
            set { pivotValue = value; }
        }

        /// <summary>Position of the pivot relative to the anchors.</summary>
        public Vector2 anchoredPosition
        {
            get { return anchoredPositionValue; }
            set { anchoredPositionValue = value; }
        }

        /// <summary>Size of the rectangle beyond the distance between its anchors; its size when the anchors meet.</summary>
        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }
    }
}
