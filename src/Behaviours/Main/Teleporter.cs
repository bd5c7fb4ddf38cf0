/*
 * Links teleporters of the same type. When a slime or the player enters one, it asks its
 * destination to Activate. The destination moves the object to itself at the same local y offset
 * and plays the activation sound. The destination also records a re-entry time for that object,
 * which stops it from bouncing straight back. For the player, the destination fades its sprite out
 * and starts a cooldown timer. FixedUpdate fades the sprite back in once the timer is done, and
 * the end of that fade restarts the opacity variation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Tools;
using Priravia.Timers;

namespace Priravia.Behaviours.Main {
	public abstract class Teleporter<T> : MainBehaviourModule where T : Teleporter<T> {
		private const float RETELEPORT_DELAY = 0.5f;

		private const float TELEPORTER_PLAYER_COOLDOWN = 1.0f;

		private SpriteOpacityFade opacityFade;

		private OpacityVariation opacityVar;

		private Timer timer;

		[SerializeField]
		private T destination;

		/// <summary>
		/// Maps each object to the timer time before which this teleporter ignores it. Entries are
		/// written when this teleporter is the destination.
		/// </summary>
		private Dictionary<GameObject, float> teleportedObjects = new Dictionary<GameObject, float>();



		protected override bool StartsActive() {
			return true;
		}

		protected override sealed void Do1_Awake() {
			Transform trans = this.GetChildWithTag("AnimatedSprite");
			opacityFade = trans.GetComponent<SpriteOpacityFade>();
			opacityVar = trans.GetComponent<OpacityVariation>();
			RegisterSelfSound("Sfx/Teleporter");

			timer = CreateTimer(TELEPORTER_PLAYER_COOLDOWN);

			opacityFade.FadeInComplete += OnFadeInComplete;
		}

		public override sealed void Do1_FixedUpdate() {
			if (timer.IsDone()) {
				opacityFade.FadeIn();
			}
		}

		protected void OnTriggerEnter2D(Collider2D collider) {
			if (destination != null) {
				GameObject obj = collider.gameObject;
				if (obj.CompareTag("Enemy Slime")) {
					TryActivate(obj);
				}
				else if (obj.CompareTag("PlayerCollider")) {
					// The player's collider is a child object; the teleportable behaviour sits on
					// its parent.
					TryActivate(obj.transform.parent.gameObject);
				}
			}
		}

		private void TryActivate(GameObject obj) {
			MainBehaviourModule behaviour = obj.GetComponent<MainBehaviourModule>();
			if (behaviour != null) {
				// An object with no entry, or whose stored time has passed, may teleport. Example:
				// a slime teleported at time 10 is stored as 10.5, so entering again at 10.2 is
				// ignored.
				if (!teleportedObjects.ContainsKey(obj) || teleportedObjects[obj] < timer.CurrentTime) {
					// Only the reference point's local y is passed. The destination rebuilds the
					// position as TransformPoint(0, y, 0), so the object lands centred on the
					// destination at the same height offset.
					destination.Activate(behaviour, transform.InverseTransformPoint(behaviour.TeleportRefPoint()).y);
				}
			}
		}

		private void Activate(MainBehaviourModule behaviour, float relativePos) {
			// This runs on the destination. If the destination has no destination of its own,
			// nothing is recorded and no fade happens, but the teleport and its sound still do.
			if (destination != null) {
				bool player = behaviour is Player;

				teleportedObjects.SetValue(behaviour.gameObject, timer.CurrentTime + (player ? TELEPORTER_PLAYER_COOLDOWN : RETELEPORT_DELAY));

				if (player) {
					opacityVar.Active = false;
					opacityFade.FadeOut();
					timer.Start();
				}
			}

			behaviour.Teleport((Vector2)transform.TransformPoint(0.0f, relativePos, 0.0f));
			Fabric.EventManager.Instance.PostEvent("Sfx/Teleporter/Activation", gameObject);
		}

		private void OnFadeInComplete() {
			opacityVar.ResetVariationAndActivate(true, true);
		}
	}
}
