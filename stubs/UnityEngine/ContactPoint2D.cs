// Stand-in for the Unity engine: ContactPoint2D, one point where two colliders touch.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        /// <summary>World point of the contact.</summary>
        public Vector2 point { get; internal set; }
    }
}
