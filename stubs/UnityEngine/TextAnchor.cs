// Stand-in for the Unity engine: TextAnchor, where a text sits in its box.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperCenter,
        MiddleCenter,
        LowerCenter
    }
}
