// Stand-in for the Unity engine: RaycastHit2D, the result of a 2D ray query.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        /// <summary>The collider hit; null when nothing was hit.</summary>
        public Collider2D collider { get; internal set; }

        /// <summary>World point where the ray entered the collider.</summary>
        public Vector2 point { get; internal set; }

        /// <summary>True when something was hit.</summary>
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }
}
