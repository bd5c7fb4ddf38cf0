// Stand-in for the Unity engine: Collider2D, the base of 2D shapes; it gives its plain world bounds to Physics2D (no physics is solved).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        /// <summary>A trigger is passed through and reports OnTrigger messages instead of OnCollision ones.</summary>
        public bool isTrigger { get; set; }

        /// <summary>Centre of the shape in the object's local space.</summary>
        public Vector2 offset { get; set; }

        /// <summary>The body on this object or the nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                Rigidbody2D[] bodies = GetComponentsInParent<Rigidbody2D>();
                return bodies.Length > 0 ? bodies[0] : null;
            }
        }

        /// <summary>Enabled, on a live object active in the hierarchy.</summary>
        internal bool IsActive => this && enabled && gameObject != null && gameObject.activeInHierarchy;

        /// <summary>World axis-aligned box around the shape.</summary>
        internal virtual void GetBounds(out Vector2 min, out Vector2 max)
        {
            Vector2 centre = transform.TransformPoint(offset);
            min = centre;
            max = centre;
        }

        /// <summary>True for circles, with their world centre and radius.</summary>
        internal virtual bool GetCircle(out Vector2 centre, out float radius)
        {
            centre = Vector2.zero;
            radius = 0f;
            return false;
        }

        /// <summary>Whether the shape overlaps the box min..max (edges touching count).</summary>
        internal bool OverlapsBox(Vector2 min, Vector2 max)
        {
            if (GetCircle(out Vector2 centre, out float radius))
            {
                Vector2 closest = new Vector2(Mathf.Clamp(centre.x, min.x, max.x), Mathf.Clamp(centre.y, min.y, max.y));
                return (closest - centre).sqrMagnitude <= radius * radius;
            }
            GetBounds(out Vector2 ownMin, out Vector2 ownMax);
            return ownMin.x <= max.x && min.x <= ownMax.x && ownMin.y <= max.y && min.y <= ownMax.y;
        }

        /// <summary>Whether the two shapes overlap (edges touching count).</summary>
        internal bool Overlaps(Collider2D other)
        {
            if (GetCircle(out Vector2 c1, out float r1) && other.GetCircle(out Vector2 c2, out float r2))
            {
                return (c1 - c2).sqrMagnitude <= (r1 + r2) * (r1 + r2);
            }
            if (GetCircle(out _, out _))
            {
                other.GetBounds(out Vector2 otherMin, out Vector2 otherMax);
                return OverlapsBox(otherMin, otherMax);
            }
            GetBounds(out Vector2 min, out Vector2 max);
            return other.OverlapsBox(min, max);
        }
    }
}
