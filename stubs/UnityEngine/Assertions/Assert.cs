// Stand-in for the Unity engine: Assert, the engine's assertions (the scripts import the namespace only).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
