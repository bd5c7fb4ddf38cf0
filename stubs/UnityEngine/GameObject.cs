// Stand-in for the Unity engine: GameObject, a named node of the scene holding components.
namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        public Transform transform { get; internal set; }
    }
}
