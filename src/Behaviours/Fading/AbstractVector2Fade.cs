/*
 * Vector2 fade base. Multiply mode scales each axis by the current value, so (2, 0.5) on (3, 4)
 * gives (6, 2). Lerping is unclamped.
 */
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
    public abstract class AbstractVector2Fade : AbstractGenericFade<Vector2>
    { 
	    protected override sealed Vector2 HandleInitValue(Vector2 paramValue, FadeValueType valueType)
	    {
	        return valueType == FadeValueType.MultiplyInitValue ? Vector2.Scale(paramValue, this.CurrentValue) : paramValue;
	    }

	    protected override Vector2 LerpValue(Vector2 savedValue, Vector2 targetValue, float interpolation)
	    {
	        return Vector2.LerpUnclamped(savedValue, targetValue, interpolation);
	    }
	}
}
