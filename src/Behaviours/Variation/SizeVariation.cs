/*
 * Varies an object's size as one offset added to a base width and height, clamping each axis to
 * MIN_SCALE. Init captures the base from the current scale. A reset that keeps the cycle
 * recomputes the base as the current scale minus the offset, so scale changes made from outside
 * are kept.
 */
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Variation {
	/// <summary>
	/// A variation of an object's scale.
	/// </summary>
	[DisallowMultipleComponent]
	public class SizeVariation : AbstractVariation {

		private float currentSize;
		private float startWidth;
		private float startHeight;
		
		override protected float CurrentValue {
			get {
				return currentSize;
			}
			set {
				currentSize = value;
				transform.localScale = new Vector3(Mathf.Max(MIN_SCALE, startWidth + currentSize), Mathf.Max(MIN_SCALE, startHeight + currentSize), transform.localScale.z);
			}
		}

		private void Init() {
			currentSize = 0;
			startWidth = transform.localScale.x;
			startHeight = transform.localScale.y;
		}
				
		protected sealed override void Do2_Awake() {
			Init();
		}

		protected sealed override void Do1_ResetVariation(bool resetCycle) {
			if (resetCycle) {
				Init();
			} else {
				// E.g. scale x 3 with an offset of 0.5 gives a base width of 2.5.
				startWidth = transform.localScale.x - currentSize;
				startHeight = transform.localScale.y - currentSize;
			}
		}
	}
}
