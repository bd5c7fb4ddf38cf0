// Stand-in for the Unity engine: RigidbodyType2D, how a Rigidbody2D moves.
namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        /// <summary>Moved by its velocity and by gravity.</summary>
        Dynamic = 0,

        /// <summary>Moved by its velocity only.</summary>
        Kinematic = 1,

        /// <summary>Never moves by itself.</summary>
        Static = 2,
    }
}
