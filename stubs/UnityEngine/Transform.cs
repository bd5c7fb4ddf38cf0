// Stand-in for the Unity engine: Transform, a GameObject's place in the hierarchy.
namespace UnityEngine
{
    public class Transform : Component
    {
    }
}
