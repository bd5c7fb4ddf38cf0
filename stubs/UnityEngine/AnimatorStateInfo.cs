// Stand-in for the Unity engine: AnimatorStateInfo, what an Animator tells of one of its states.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;

        /// <summary>Hash of the state's name (Animator.StringToHash).</summary>
        public int shortNameHash { get; internal set; }

        /// <summary>Time spent in the state, in plays of it (every state plays for one second here).</summary>
        public float normalizedTime { get; internal set; }

        public bool IsName(string name)
        {
            return this.name != null && this.name == name;
        }
    }
}
