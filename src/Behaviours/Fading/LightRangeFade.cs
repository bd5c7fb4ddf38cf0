/*
 * Fades the range of the Light on the same object between two ranges, by default 5 and 10.
 */
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
	[RequireComponent(typeof(Light))]
	[DisallowMultipleComponent]
	public class LightRangeFade : AbstractFloatFade
	{	    
	    [SerializeField]
		private float minRange = 5f;

	    [SerializeField]
		private float maxRange = 10f;

	    private Light lightComponent;
	    
	    public override float MinValue
	    {
	        get{ return this.minRange;}
	        // Negative ranges become 0, including those typed in the inspector, which OnValidate
	        // runs through this setter.
	        set{ this.minRange = Mathf.Max(0, value);}
	    }

	    public override float MaxValue
	    {
	        get{ return this.maxRange;}
	        set{ this.maxRange = Mathf.Max(0, value);}
	    }

	    public override float CurrentValue
	    {
	        get{ return this.lightComponent.range; }
	        set{ this.lightComponent.range = value; }
	    }

	    protected sealed override void Do2_Awake()
	    {
	    	this.lightComponent = this.GetComponent<Light>();
	    }
	}
}
