// Stand-in for the Unity engine: the namespace of its assertions, which the scripts import but do not use.
namespace UnityEngine.Assertions
{
    internal static class Assert
    {
    }
}
