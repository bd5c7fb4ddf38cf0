/*
 * Fades the colour of the Light on the same object, fetched in Do2_Awake; min, max and alpha
 * handling come from the colour base.
 */
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
	[RequireComponent(typeof(Light))]
	[DisallowMultipleComponent]
	public class LightColorFade : AbstractColorFade
	{
	    private Light lightComponent;
	    
	    public override Color CurrentValue
	    {
	        get{ return this.lightComponent.color; }
	        set{ this.lightComponent.color = value; }
	    }

	    protected sealed override void Do2_Awake()
	    {
	    	this.lightComponent = this.GetComponent<Light>();
	    }
	}
}
