/*
 * Fades one named float property of an assigned material, read and written through GetFloat and
 * SetFloat under settingName. Writes defaultValue back when destroyed.
 */
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
	public class MaterialFloatSettingFade : AbstractFloatFade
	{
	    [SerializeField]
		private float minValue = 0f;

	    [SerializeField]
		private float maxValue = 1f;

	    [SerializeField]
		private float defaultValue = 0f;

	    [SerializeField]
	    private Material material;

	    [SerializeField]
	    private string settingName;
	    
	    /// <summary>
	    /// Min and max are not clamped, so any range the property accepts can be used.
	    /// </summary>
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
	        get{ return this.material.GetFloat(this.settingName); }
	        set{ this.material.SetFloat(this.settingName, value); }
	    }

	    protected sealed override void OnDestroy()
	    {
	    	this.CurrentValue = this.defaultValue;
	    }
	}
}
