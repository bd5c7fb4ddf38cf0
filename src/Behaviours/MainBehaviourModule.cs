/*
 * Main behaviour base with reference-point teleporting and the trigger callbacks that Triggerable
 * calls.
 */
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours
{
	[DisallowMultipleComponent]
	public abstract class MainBehaviourModule : BehaviourModule
	{
        public virtual Vector3 TeleportRefPoint()
        {
            return transform.position;
        }

        private Vector2 FromTeleportRefPoint()
        {
            return transform.position - TeleportRefPoint();
        }

        /// <summary>
        /// Moves the object so that the reference point, not the pivot, lands on pos. With position
        /// (5,5) and reference (5,4), teleporting to (10,0) puts the object at (10,1).
        /// </summary>
        public void Teleport(Vector2 pos)
        {
            PreTeleport();
            transform.SetGlobalPosition2D(pos + FromTeleportRefPoint());
            PostTeleport();
        }

        protected virtual void PreTeleport(){}
        protected virtual void PostTeleport(){}

        public virtual void OnTriggered()
		{}

		public virtual void OnTriggeredInstantly()
		{
			OnTriggered();
		}
	}
}
