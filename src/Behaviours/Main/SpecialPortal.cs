/*
 * A portal whose aura and closing sound event names are serialized fields, so each instance can
 * set its own.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace Priravia.Behaviours.Main {
	public class SpecialPortal : Portal {
		[SerializeField]
		private string auraSound = "Sfx/Portal/Aura";

		[SerializeField]
		private string closingSound = "Sfx/Portal/Closing";

		protected override sealed string AuraSound { get { return auraSound; } }

		protected override sealed string ClosingSound { get { return closingSound; } }
	}
}
