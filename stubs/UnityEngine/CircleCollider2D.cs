// Stand-in for the Unity engine: CircleCollider2D, a circle shape.
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        /// <summary>Radius in the object's local space.</summary>
        public float radius { get; set; } = 0.5f;

        internal override bool GetCircle(out Vector2 centre, out float worldRadius)
        {
            centre = transform.TransformPoint(offset);
            Vector3 scale = transform.lossyScale;
            worldRadius = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            return true;
        }

        internal override void GetBounds(out Vector2 min, out Vector2 max)
        {
            GetCircle(out Vector2 centre, out float worldRadius);
            min = centre - new Vector2(worldRadius, worldRadius);
            max = centre + new Vector2(worldRadius, worldRadius);
        }
    }
}
