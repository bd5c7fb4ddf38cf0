/*
 * Returns a sine wave that can be flattened at its peaks: pulseWidth is the share of the cycle
 * held at +1 or -1, and the sine parts are stretched by 1/(1-pulseWidth) so the curve stays
 * continuous.
 */
using UnityEngine;


namespace Priravia.Behaviours.Variation {
	public class SinusoidalWave : Wave {
		public float getValue(float cycle, float pulseWidth, AnimationCurve curve) {
			if (pulseWidth == 0)
			{
				return Mathf.Sin(cycle * 2 * Mathf.PI);
			}
			else
			{
				// Each plateau spans pulseWidth/2 centred on 0.25 or 0.75; e.g. pulseWidth 0.2
				// holds 1 from 0.2 to 0.3 and -1 from 0.7 to 0.8.
				float duration = pulseWidth / 4;
				if (cycle < 0.25 - duration)
				{
					return Mathf.Sin(cycle / (1f - pulseWidth) * 2 * Mathf.PI);
				}
				else if (cycle <= 0.25 + duration)
				{
					return 1f;
				}
				else if (cycle < 0.75 - duration)
				{
					return Mathf.Sin((cycle - (pulseWidth / 2f)) / (1f - pulseWidth) * 2 * Mathf.PI);
				}
				else if (cycle <= 0.75 + duration)
				{
					return -1f;
				}
				else
				{
					return Mathf.Sin((cycle - pulseWidth) / (1f - pulseWidth) * 2 * Mathf.PI);
				}
			}
		}
	}
}
