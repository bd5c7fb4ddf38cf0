/*
 * Animator state behaviour that raises parameterless StateEnter and StateExit events when the
 * animator enters or leaves the state it is attached to. Nothing is raised without subscribers,
 * and subclasses may override both hooks.
 */
using Priravia.Engine.Core;


using UnityEngine;

namespace Priravia.StateMachines
{
    public class StandardStateBehaviour : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (this.StateEnter != null)
                this.StateEnter();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (this.StateExit != null)
                this.StateExit();
        }

        public event GameEngineAction StateEnter;
        public event GameEngineAction StateExit;
    }
}
