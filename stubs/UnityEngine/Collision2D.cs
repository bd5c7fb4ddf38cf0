// Stand-in for the Unity engine: Collision2D, what OnCollisionEnter2D/Stay2D/Exit2D receive.
namespace UnityEngine
{
    /// <summary>Seen from the object receiving the message: collider is the one it touched.</summary>
    public class Collision2D
    {
        /// <summary>The collider touched.</summary>
        public Collider2D collider { get; internal set; }

        /// <summary>The object of the collider touched.</summary>
        public GameObject gameObject => collider != null ? collider.gameObject : null;

        /// <summary>Where the two touch: none on Exit.</summary>
        public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
    }
}
