/*
 * Base for boss parts that report when an attack ends: OnAttackComplete runs the overridable
 * Do1_OnAttackComplete hook first, then raises AttackComplete for listeners.
 */
using Priravia.Engine.Core;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Boss2Part : MainBehaviourModule
    {
        protected override bool StartsActive()
        {
            return true;
        }

        public event GameEngineAction AttackComplete;
        protected void OnAttackComplete()
        {
            Do1_OnAttackComplete();
            if (AttackComplete == null) return;
            AttackComplete();
        }

        protected virtual void Do1_OnAttackComplete()
        {
        }
    }
}
