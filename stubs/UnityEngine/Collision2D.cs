// Stand-in for the Unity engine: Collision2D, what OnCollisionEnter2D/Stay2D/Exit2D receive.
namespace UnityEngine
{
    /// <summary>
    /// Seen from the object receiving the message: otherCollider is its own collider, collider the
    /// one it touched.
    /// </summary>
    public class Collision2D
    {
        internal ContactPoint2D[] contactPoints = new ContactPoint2D[0];

        /// <summary>The collider touched.</summary>
        public Collider2D collider { get; internal set; }

        /// <summary>The receiving object's own collider.</summary>
        public Collider2D otherCollider { get; internal set; }

        /// <summary>The body of the collider touched, if any.</summary>
        public Rigidbody2D rigidbody { get; internal set; }

        /// <summary>The object of the collider touched.</summary>
        public GameObject gameObject => collider != null ? collider.gameObject : null;

        /// <summary>Velocity of the touched body relative to the receiving one.</summary>
        public Vector2 relativeVelocity { get; internal set; }

        public ContactPoint2D[] contacts => (ContactPoint2D[])contactPoints.Clone();

        public int contactCount => contactPoints.Length;

        public ContactPoint2D GetContact(int index)
        {
            return contactPoints[index];
        }
    }
}
