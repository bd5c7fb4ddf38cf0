/*
 * A pressure switch that the player collider or "Enemy Slime" objects can press. Pressing it plays
 * the activated animation and sound. A reusable switch also starts a 2.5 s timer and sets Active.
 * When that timer finishes, FixedUpdate clears Active and Triggered and returns to the default
 * animation. A single-use switch never starts the timer, so it stays in its activated look.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Priravia.Engine.Tools;
using Priravia.Timers;

namespace Priravia.Behaviours.Main {
	public class Switch : Trigger<Switch> {
		private const float SWITCH_RESET_TIME = 2.5f;

		[SerializeField]
		private bool isSingleUse = false;

		private Timer timer;

		private Animator spriteAnimator;

		
		
		public bool EffectEnabled { get; set; }

		/// <summary>
		/// Copied from the serialized isSingleUse in Awake.
		/// </summary>
		public bool SingleUse { get; private set; }

		protected override sealed bool StartsActive() {
			return false;
		}

		protected override sealed bool IsObjectCompatible(GameObject gameObject) {
			return gameObject.CompareTag("PlayerCollider") || gameObject.CompareTag("Enemy Slime");
		}

		protected override sealed bool IsEffectEnabled() {
			return EffectEnabled;
		}

		protected override sealed void Do2_Awake() {
			EffectEnabled = true;
			SingleUse = isSingleUse;

			timer = CreateTimer(SWITCH_RESET_TIME);
			RegisterSelfSound("Sfx/Switch");

			Transform spriteChild = this.GetChildWithTag("AnimatedSprite");
			// The animated sprite child is optional. Without it, SetAnimation plays neither
			// animations nor sounds.
			if (spriteChild != null) {
				spriteAnimator = spriteChild.GetComponent<Animator>();
			}
		}

		public override sealed void Do1_FixedUpdate() {
			if (timer.IsDone()) {
				Active = false;
				Triggered = false;
				SetAnimation(false);
			}
		}

		protected override sealed void Do1_OnTriggerEnter2D(Collider2D collider) {
			SetAnimation(true);

			// Single-use switches skip the timer, so the reset in Do1_FixedUpdate is never reached
			// through this press.
			if (!isSingleUse) {
				timer.Start();
				Active = true;
			}
		}

		private void SetAnimation(bool activated) {
			if (spriteAnimator != null) {
				spriteAnimator.SetTrigger(activated ? "Activated" : "Default");
				Fabric.EventManager.Instance.PostEvent(activated ? "Sfx/Switch/On" : "Sfx/Switch/Off", gameObject);
			}
		}
	}
}
