/*
 * Fades the background colour of the camera on the same object. The camera is fetched in
 * Do2_Awake, and on destroy the colour is set to the min colour.
 */
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
	[RequireComponent(typeof(Camera))]
	[DisallowMultipleComponent]
	public class BackgroundColorFade : AbstractColorFade
	{
	    private Camera theCamera;
	    
	    public override Color CurrentValue
	    {
	        get{ return this.theCamera.backgroundColor; }
	        set{ this.theCamera.backgroundColor = value; }
	    }
	    
	    protected sealed override void Do2_Awake()
	    {
	    		this.theCamera = this.GetComponent<Camera>();
	    }
	    /// <summary>
	    /// Goes through SetCurrentValueToMin, so ignoreAlphaValue keeps the current alpha here too.
	    /// </summary>
	    protected sealed override void OnDestroy()
	    { this.SetCurrentValueToMin(); }
	}
}
