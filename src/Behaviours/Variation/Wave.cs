using UnityEngine;

namespace Priravia.Behaviours.Variation {
	/// <summary>
	/// One periodic shape: the value at a point of the cycle (0..1). Implementations take only the
	/// arguments they need.
	/// </summary>
	public interface Wave {
		float getValue(float cycle, float pulseWidth, AnimationCurve curve);
	}
}
