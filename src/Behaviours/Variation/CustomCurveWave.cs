/*
 * Wave shape read straight from an AnimationCurve; the pulse width is ignored.
 */
using UnityEngine;

namespace Priravia.Behaviours.Variation {
	public class CustomCurveWave : Wave {
		public float getValue(float cycle, float pulseWidth, AnimationCurve curve) {
			return curve.Evaluate(cycle);
		}
	}
}
