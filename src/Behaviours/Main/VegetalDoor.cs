/*
 * Drives the door's Animator. SetOpen, Open and Close each fire a different trigger: "Open",
 * "Opening" and "Closing".
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace Priravia.Behaviours.Main {
	public class VegetalDoor : MainBehaviourModule {
		private Animator animator;

		protected override bool StartsActive() {
			return true;
		}

		protected override sealed void Do1_Awake() {
			animator = GetComponent<Animator>();
		}

		public void SetOpen() {
			animator.SetTrigger("Open");
		}

		public void Open() {
			animator.SetTrigger("Opening");
		}

		public void Close() {
			animator.SetTrigger("Closing");
		}
	}
}
