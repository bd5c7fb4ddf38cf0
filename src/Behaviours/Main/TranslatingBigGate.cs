/*
 * A translating object with a looping sound. The sound starts when the gate is triggered, then
 * pauses or resumes as Running changes. It is posted on soundGameObject, which falls back to this
 * object when left unset.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace Priravia.Behaviours.Main {
	public class TranslatingBigGate : TranslatingObject {
		[SerializeField]
		private GameObject soundGameObject;

		[SerializeField]
		private string sound = string.Empty;

		protected override sealed void Do3_Awake() {
			// Falls back to this object so the sound calls always have a target.
			if (soundGameObject == null) {
				soundGameObject = gameObject;
			}
		}

		protected override sealed void Do1_OnRunningUpdate() {
			if (Running) {
				Fabric.EventManager.Instance.PostEvent(sound, Fabric.EventAction.UnpauseSound, soundGameObject);
			}
			else {
				Fabric.EventManager.Instance.PostEvent(sound, Fabric.EventAction.PauseSound, soundGameObject);
			}
		}

		protected override sealed void Do2_OnTriggered() {
			Fabric.EventManager.Instance.PostEvent(sound, soundGameObject);
		}
	}
}
