// Stand-in for the Unity engine: AsyncOperation, a scene load that completes on a later frame.
namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
