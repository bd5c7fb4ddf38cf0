// Stand-in for the Unity engine: StateMachineBehaviour, a script attached to an Animator's states.
namespace UnityEngine
{
    /// <summary>
    /// Attached to an Animator with Animator.AddBehaviour; the Animator calls these as its states
    /// are entered and left.
    /// </summary>
    public class StateMachineBehaviour : Object
    {
        // The Animator this behaviour is attached to.
        internal Animator animator;

        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
