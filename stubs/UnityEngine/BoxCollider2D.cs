// Stand-in for the Unity engine: BoxCollider2D, a rectangle shape.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        /// <summary>Width and height in the object's local space.</summary>
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        /// <summary>The box around the four corners placed in the world (rotation and scale included).</summary>
        internal override void GetBounds(out Vector2 min, out Vector2 max)
        {
            Vector2 half = size * 0.5f;
            min = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
            max = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 4; i++)
            {
                Vector2 corner = new Vector2(i % 2 == 0 ? -half.x : half.x, i < 2 ? -half.y : half.y);
                Vector2 world = transform.TransformPoint(corner);
                min = new Vector2(Mathf.Min(min.x, world.x), Mathf.Min(min.y, world.y));
                max = new Vector2(Mathf.Max(max.x, world.x), Mathf.Max(max.y, world.y));
            }
        }
    }
}
