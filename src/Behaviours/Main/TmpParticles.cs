/*
 * Plays an optional sound once at start, registers its particle system, and destroys its own game
 * object once the system and its children are no longer alive.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace Priravia.Behaviours.Main {
	public class TmpParticles : MainBehaviourModule {
		[SerializeField]
		private string sound = string.Empty;

		private ParticleSystem particles;

		protected override sealed bool StartsActive() {
			return true;
		}

		protected override sealed void Do1_Awake() {
			particles = GetComponent<ParticleSystem>();
			RegisterParticleSystem(particles);
		}

		public override sealed void Do1_Start() {
			if (sound != null && sound != string.Empty) {
				Fabric.EventManager.Instance.PostEvent(sound, gameObject);
				RegisterSelfSound(sound);
			}
		}

		public override sealed void Do1_Update() {
			// Passing true makes the check include child particle systems.
			if (!particles.IsAlive(true)) {
				Destroy(gameObject);
			}
		}
	}
}
