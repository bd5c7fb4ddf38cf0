/*
 * Collects the World3GateFlame children in hierarchy order and reads how many torch levels are
 * completed. Both values are stored in Do1_Awake, and the two public methods index the flame list
 * with that count.
 */
using Priravia.Layouts.Levels;

namespace Priravia.Behaviours.Simple {
	using System.Collections.Generic;
	using UnityEngine;

	public class World3GateFlames : SingletonBehaviour<World3GateFlames> {
		private int torchesActivated;
		private List<World3GateFlame> flames = new List<World3GateFlame>();
		
		protected override sealed void Do1_Awake() {
			foreach (Transform child in this.transform) {
				World3GateFlame flame = child.GetComponent<World3GateFlame>();
				if (flame != null) {
					this.flames.Add(flame);
				}
			}
			this.torchesActivated = LevelWithTorch.CompletedTorchLevelsCount();
		}

		public void DeactivateTorches() {
			// The count is fixed at Awake. With 3 completed levels and 5 flames, indices 2, 3 and
			// 4 are hidden, so the last earned flame can be shown again by ActivateLastTorch; with
			// 0 completed levels, every flame is hidden.
			for (int i = Mathf.Max(0, this.torchesActivated - 1); i < this.flames.Count; i++) {
				this.flames[i].Deactivate();
			}
		}

		public void ActivateLastTorch(bool instantly = false) {
			if (this.torchesActivated > 0) {
				// The last earned flame is at index count - 1, so 3 completed levels light
				// flames[2].
				this.flames[this.torchesActivated - 1].Activate(instantly);
			}
		}

	}

}
