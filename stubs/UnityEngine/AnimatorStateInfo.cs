// Stand-in for the Unity engine: AnimatorStateInfo, what an Animator tells of one of its states (nothing here).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }
}
