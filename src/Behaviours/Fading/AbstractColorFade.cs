/*
 * Colour fade base. It stores the min and max colours as serialized fields and lerps between them
 * with Color.Lerp. It can optionally keep the target's current alpha so that only RGB changes.
 * Subclasses supply CurrentValue, which is the colour of some component.
 */
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
	public abstract class AbstractColorFade : AbstractGenericFade<Color>
	{
		[SerializeField]
		private Color minColor = Color.white;
		
		[SerializeField]
		private Color maxColor = Color.black;

		/// <summary>
		/// When true, every lerped colour takes the alpha currently on the target, so a fade
		/// changes only red, green and blue.
		/// </summary>
		[SerializeField]
		private bool ignoreAlphaValue = false;

	    public override sealed Color MinValue
	    {
	        get{ return this.minColor;}
	        set{ this.minColor = value;}
	    }

	    public override sealed Color MaxValue
	    {
	        get{ return this.maxColor;}
	        set{ this.maxColor = value;}
	    }

	    /// <summary>
	    /// For colours, multiply mode ignores the entered value and takes the target's colour as
	    /// read at Awake. For example, a min of red with MultiplyInitValue on a white light becomes
	    /// white.
	    /// </summary>
	    protected override sealed Color HandleInitValue(Color paramValue, FadeValueType valueType)
	    {
	        return valueType == FadeValueType.MultiplyInitValue ? this.CurrentValue : paramValue;
	    }

	    protected override Color LerpValue(Color savedValue, Color targetValue, float interpolation)
	    {
	    	// Color.Lerp clamps interpolation to 0..1, so a custom curve that overshoots stops at
	    	// the end colours here, unlike the unclamped float and Vector2 fades.
	    	Color color = Color.Lerp(savedValue, targetValue, interpolation);
	    	if(this.ignoreAlphaValue) color.a = this.CurrentValue.a;
	        return color;
	    }
	}
}
