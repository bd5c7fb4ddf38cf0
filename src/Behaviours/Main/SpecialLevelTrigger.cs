/*
 * Runs a one-shot trigger. The first player collider to enter sets Triggered, refreshes the
 * portals and starts the subclass's cutscene coroutine. Triggered is never cleared here, so later
 * entries do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Behaviours.Main {
	public abstract class SpecialLevelTrigger : ListedMainBehaviourModule<SpecialLevelTrigger> {
		public bool Triggered { get; private set; }

		protected override bool StartsActive() {
			return true;
		}

		protected void OnTriggerEnter2D(Collider2D collider) {
			if (!Triggered && collider.CompareTag("PlayerCollider")) {
				Triggered = true;
				Portal.UpdatePortals();
				StartCoroutine(TriggerCutscene());
			}
		}

		protected abstract IEnumerator<object> TriggerCutscene();
	}
}
