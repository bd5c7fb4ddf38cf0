/*
 * Varies a RectTransform's size as one offset added to a base width and height, clamping each axis
 * to MIN_SCALE. Init captures the base from sizeDelta. A reset that keeps the cycle recomputes the
 * base as the current sizeDelta minus the offset, so size changes made from outside are kept.
 */
using Priravia.Engine.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Priravia.Behaviours.Variation {
	/// <summary>
	/// A variation of an UiPanel's size.
	/// </summary>
	[DisallowMultipleComponent]
	public class UiSizeVariation : AbstractVariation {

		private float currentSize;
		private float startWidth;
		private float startHeight;
		private RectTransform rectTransform;

		override protected float CurrentValue {
			get {
				return currentSize;
			}
			set {
				currentSize = value;
				rectTransform.sizeDelta = new Vector2(Mathf.Max(MIN_SCALE, startWidth + currentSize), Mathf.Max(MIN_SCALE, startHeight + currentSize));
			}
		}

		private void Init() {
			currentSize = 0;
			startWidth = rectTransform.sizeDelta.x;
			startHeight = rectTransform.sizeDelta.y;
		}
		
		protected sealed override void Do2_Awake() {
			// Must come before Init, which reads sizeDelta from this field.
			rectTransform = GetComponent<RectTransform>();
			Init();
		}

		protected sealed override void Do1_ResetVariation(bool resetCycle) {
			if (resetCycle) {
				Init();
			} else {
				// E.g. a width of 120 with an offset of 20 gives a base width of 100.
				startWidth = rectTransform.sizeDelta.x - currentSize;
				startHeight = rectTransform.sizeDelta.y - currentSize;
			}
		}
	}
}
