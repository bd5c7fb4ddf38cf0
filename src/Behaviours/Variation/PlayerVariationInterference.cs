/*
 * Starts the interference when a collider tagged PlayerCollider enters this object's 2D trigger.
 */
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Variation {
	public class PlayerVariationInterference : VariationInterference {
		
		protected void OnTriggerEnter2D(Collider2D collider) {
			if (collider.gameObject.CompareTag("PlayerCollider")) {
				StartInterference();
			}
		}
	}
}
