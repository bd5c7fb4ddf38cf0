/*
 * Float fade base. Multiply mode scales the entered value by the current one, so 0.5 on a current
 * value of 8 gives 4. Lerping is unclamped, so custom curves may overshoot.
 */
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
	public abstract class AbstractFloatFade : AbstractGenericFade<float>
	{
	    protected override sealed float HandleInitValue(float paramValue, FadeValueType valueType)
	    {
	        return valueType == FadeValueType.MultiplyInitValue ? paramValue*this.CurrentValue : paramValue;
	    }

	    protected override float LerpValue(float savedValue, float targetValue, float interpolation)
	    {
	        return Mathf.LerpUnclamped(savedValue, targetValue, interpolation);
	    }
	}
}
