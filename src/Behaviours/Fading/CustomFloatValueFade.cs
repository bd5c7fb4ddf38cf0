/*
 * Fades a plain serialized float with no component behind it. It raises CurrentValueChanged
 * whenever a write actually changes the value, so other code can follow the fade by listening.
 */
using Priravia.Engine.Core;
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
    public class CustomFloatValueFade : AbstractFloatFade
    {
		public event GameEngineAction CurrentValueChanged;

	    [SerializeField]
		private float minValue;

	    [SerializeField]
		private float maxValue = 1;

	    [SerializeField]
		private float currentValue;
	    
	    public override float MinValue
	    {
	        get{ return this.minValue;}
	        set{ this.minValue = value;}
	    }

	    public override float MaxValue
	    {
	        get{ return this.maxValue;}
	        set{ this.maxValue = value;}
	    }

	    public override float CurrentValue
	    {
	        get{ return this.currentValue;}
	        set
	        {
	    		// Exact comparison, so rewriting the same value, as when a fade is held at its
	    		// limit, raises no event.
	    		if(this.currentValue != value)
				{
        			 this.currentValue = value;
					 this.OnCurrentValueChanged();
				}
	        }
	    }

	    private void OnCurrentValueChanged()
	    {
	    	if(this.CurrentValueChanged != null) this.CurrentValueChanged();
	    }
	}
}
