// Stand-in for the Unity engine: Collider2D, the base of 2D shapes; it gives its plain world bounds to Physics2D (no physics is solved).
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        /// <summary>A trigger is passed through and reports OnTrigger messages instead of OnCollision ones.</summary>
        public bool isTrigger { get; set; }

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
        internal abstract void GetBounds(out Vector2 min, out Vector2 max);

        /// <summary>Whether the shape overlaps the box min..max (edges touching count).</summary>
        internal bool OverlapsBox(Vector2 min, Vector2 max)
        {
            GetBounds(out Vector2 ownMin, out Vector2 ownMax);
            return ownMin.x <= max.x && min.x <= ownMax.x && ownMin.y <= max.y && min.y <= ownMax.y;
        }

        /// <summary>Whether the two shapes overlap (edges touching count).</summary>
        internal bool Overlaps(Collider2D other)
        {
            GetBounds(out Vector2 min, out Vector2 max);
            return other.OverlapsBox(min, max);
        }
    }
}
