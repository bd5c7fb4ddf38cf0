// Stand-in for the Unity engine: ContactPoint2D, one point where two colliders touch.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        /// <summary>World point of the contact.</summary>
        public Vector2 point { get; internal set; }

        /// <summary>Unit direction pointing from the other collider toward this one.</summary>
        public Vector2 normal { get; internal set; }
    }
}
