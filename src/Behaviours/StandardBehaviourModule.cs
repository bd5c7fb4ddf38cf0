/*
 * Runs StandardUpdate in either the physics loop or the frame loop, chosen by the important flag.
 */
using UnityEngine;

namespace Priravia.Behaviours
{
	public abstract class StandardBehaviourModule : BehaviourModule
	{
		[SerializeField]
		[Tooltip("If false this script will be executed once per frame, if true it will be executed once per physic update (making it more accurate, but more ressource intensive).")]
		private bool important = false;

		public bool RunInPhysicsLoop{get{ return important;} }

		/// <summary>
		/// The two answers are always opposite, so only one loop is requested per object.
		/// </summary>
		public sealed override bool HasFixedUpdate(){ return important; }
		public sealed override bool HasUpdate(){ return !important; }

		public sealed override void Do1_FixedUpdate(){ StandardUpdate();}
		public sealed override void Do1_Update(){ StandardUpdate();}

		protected abstract void StandardUpdate();		
	}
}
