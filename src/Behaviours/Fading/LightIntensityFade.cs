/*
 * Fades the intensity of the Light on the same object between a min and a max that are kept at or
 * above 0.
 */
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
	[RequireComponent(typeof(Light))]
	[DisallowMultipleComponent]
	public class LightIntensityFade : AbstractFloatFade
	{
	    [SerializeField]
		private float minIntensity = 0f;

	    [SerializeField]
		private float maxIntensity = 8f;

	    private Light lightComponent;
	    
	    public override float MinValue
	    {
	        get{ return this.minIntensity;}
	        // Clamped here, so values from inspector edits (through OnValidate) and from multiply
	        // mode at Awake both stay non-negative.
	        set{ this.minIntensity = Mathf.Max(0, value);}
	    }

	    public override float MaxValue
	    {
	        get{ return this.maxIntensity;}
	        set{ this.maxIntensity = Mathf.Max(0, value);}
	    }

	    public override float CurrentValue
	    {
	        get{ return this.lightComponent.intensity; }
	        set{ this.lightComponent.intensity = value; }
	    }

	    protected sealed override void Do2_Awake()
	    {
	    	this.lightComponent = this.GetComponent<Light>();
	    }
	}
}
