/*
 * Base for objects that, once Init is called, take a random rotation and move toward a destination
 * supplied by the subclass. They explode either when that move stops or on a trigger contact.
 * Exploding spawns the subclass's particle prefab at the same position and scale, posts the
 * destroy sound on it, raises Destruction, and destroys the object. Subclasses also supply the
 * prefab and sound, and can hook extra setup into Do1_Init.
 */
using UnityEngine;
using Fabric;
using Priravia.Behaviours.Move;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.Main
{
	public abstract class FallingObject : MainBehaviourModule
	{
		// Private attributes:

		private MoveTo moveTo;
		/// <summary>
		/// Set by Explode so that later trigger contacts don't start a second explosion.
		/// </summary>
		private bool destroyed;

		// Engine events:

		public event GameEngineAction Destruction;

		// Protected methods ---------------------------

		protected abstract Vector2 GetDestination();

		protected abstract string GetPrefabName();

		protected abstract string GetDestroySound();

		protected void OnDestruction()
		{
			if (Destruction != null) { Destruction(); }
		}

		protected override sealed bool StartsActive()
		{
			return true;
		}

		protected override sealed void Do1_Awake()
		{
			moveTo = GetComponent<MoveTo>();
			// Subscribed in Awake, so reaching the destination always ends in Explode.
			moveTo.StopMoving += OnMoveToComplete;
		}

		// Public methods ------------------------------

		public void Init()
		{
			transform.SetLocalAngle(Random.Range(0, 360f));
			moveTo.MoveToward(GetDestination());
			// Runs after the move has started. Any scale set here is copied to the explosion
			// particles later.
			Do1_Init();
		}

		protected virtual void Do1_Init()
		{
		}

		// Private methods -----------------------------

		private void Explode()
		{
			destroyed = true;

			GameObject particle = Layout.CreateGameObject(GetPrefabName());
			particle.transform.SetGlobalPosition2D(transform.position);
			particle.transform.localScale = transform.localScale;
			// The sound is posted on the particle object because this object is destroyed a few
			// lines later.
			EventManager.Instance.PostEvent(GetDestroySound(), particle);

			OnDestruction();

			Destroy(gameObject);
		}
			
		private void OnMoveToComplete()
		{
			Explode();
		}

		protected void OnTriggerEnter2D(Collider2D collider)
		{
			if (!destroyed)
			{
				Explode();
			}
		}
	}
}
