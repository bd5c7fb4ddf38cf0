/*
 * Fades the colour of an assigned material and writes defaultColor back to it when destroyed.
 */
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
	public class MaterialColorFade : AbstractColorFade
	{
	    [SerializeField]
	    private Material material;

	    [SerializeField]
	    private Color defaultColor = Color.white;
	    
	    /// <summary>
	    /// Reads the material field directly with no Do2_Awake lookup, so multiply mode at Awake
	    /// reads whatever material is assigned then.
	    /// </summary>
	    public override Color CurrentValue
	    {
	        get{ return this.material.color; }
	        set{ this.material.color = value; }
	    }

	    public Material Material
	    {
	    	get{ return this.material; }
	    }

	    protected sealed override void OnDestroy()
	    {
	    	this.CurrentValue = this.defaultColor;
	    }
	}
}
