/*
 * Animator state behaviour that reports entering and leaving its state. It raises StateEnter or
 * StateExit with the enum value set in the inspector, so listeners learn which character state the
 * animator is in. Nothing is raised when no listener is subscribed, and subclasses cannot override
 * either hook.
 */
using Priravia.Engine.Core;

using System;

using UnityEngine;

namespace Priravia.StateMachines
{
    public abstract class CharacterStateBehaviour<Enum> : StateMachineBehaviour
        where Enum : struct, IConvertible
    {
        [SerializeField]
        private Enum state;

        public sealed override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (this.StateEnter != null)
                this.StateEnter(this.state);
        }

        public sealed override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (this.StateExit != null)
                this.StateExit(this.state);
        }

        public event GameEngineAction<Enum> StateEnter;
        public event GameEngineAction<Enum> StateExit;
    }
}
