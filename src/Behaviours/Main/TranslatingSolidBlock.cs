/*
 * When triggered, the block shakes the main camera for 2 s and starts the rock-fall sound. A
 * coroutine stops the sound after a timer of the same length, so the sound lasts as long as the
 * shake.
 */
using System.Collections.Generic;
using UnityEngine.Assertions;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Timers;

namespace Priravia.Behaviours.Main {
	public class TranslatingSolidBlock : TranslatingObject {
		private const float SHAKE_DURATION = 2.0f;

		private const string ROCK_FALL_SOUND = "Sfx/RockFall";

		private Timer timer;

		protected override sealed void Do3_Awake() {
			// The timer uses the shake duration, which keeps the sound stop in step with the
			// camera shake.
			timer = CreateTimer(SHAKE_DURATION);
			RegisterSelfSound(ROCK_FALL_SOUND);
		}

		protected override sealed void Do2_OnTriggered() {
			SingletonBehaviour<MainCamera>.Instance.Shake(SHAKE_DURATION, 1.0f, false);
			Fabric.EventManager.Instance.PostEvent(ROCK_FALL_SOUND, gameObject);
			StartCoroutine(StopSoundAfterDelay());
		}

		private IEnumerator<object> StopSoundAfterDelay() {
			yield return timer.WaitFor();
			Fabric.EventManager.Instance.PostEvent(ROCK_FALL_SOUND, Fabric.EventAction.StopSound, gameObject);
		}
	}
}
