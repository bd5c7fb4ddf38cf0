/*
 * Relays Unity's 2D trigger and collision enter and exit callbacks for this object as C# events.
 * This lets other objects react to its contacts without attaching their own MonoBehaviour. Each
 * callback does nothing while its event has no subscribers.
 */
using Priravia.Engine.Core;
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
	[DisallowMultipleComponent]
	public class CollisionNotifier : MonoBehaviour
	{
		public event GameEngineAction<Collider2D> TriggerEnter;
		public event GameEngineAction<Collider2D> TriggerExit;
		public event GameEngineAction<Collision2D> CollisionEnter;
		public event GameEngineAction<Collision2D> CollisionExit;

		protected void OnTriggerEnter2D(Collider2D collider)
		{
			// Invoking an event with no subscribers would throw a NullReferenceException, so it
			// returns early.
			if (TriggerEnter == null) { return; }
			TriggerEnter(collider);
		}

		protected void OnTriggerExit2D(Collider2D collider)
		{
			if (TriggerExit == null) { return; }
			TriggerExit(collider);
		}

		protected void OnCollisionEnter2D(Collision2D collision)
		{
			if (CollisionEnter == null) { return; }
			CollisionEnter(collision);
		}

		protected void OnCollisionExit2D(Collision2D collision)
		{
			if (CollisionExit == null) { return; }
			CollisionExit(collision);
		}
	}
}
