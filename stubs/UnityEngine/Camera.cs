// Stand-in for the Unity engine: Camera, a view component that keeps its settings (nothing is drawn).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; } = Color.black;

        /// <summary>Half the height of the view, in world units.</summary>
        public float orthographicSize { get; set; } = 5f;
    }
}
