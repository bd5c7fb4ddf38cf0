/*
 * Fades a CanvasGroup's alpha between two opacities kept in 0..1, and switches the game object on
 * and off around the fade. A fade-in activates the object at its start. A fade-out deactivates it
 * at its end, but only when alpha has reached exactly 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Priravia.Behaviours.Fading
{
	[RequireComponent(typeof(CanvasGroup))]
	[DisallowMultipleComponent]
	public class CanvasGroupFade : AbstractFloatFade
	{
	    [SerializeField]
	    [Range(0,1)]
	    private float minOpacity;

	    [SerializeField]
	    [Range(0,1)]
	    private float maxOpacity = 1;

	    private CanvasGroup canvasGroup;
	    
	    public override float MinValue
	    {
	        get{ return this.minOpacity;}
	        set{ this.minOpacity = Mathf.Clamp01(value);}
	    }

	    public override float MaxValue
	    {
	        get{ return this.maxOpacity;}
	        set{ this.maxOpacity = Mathf.Clamp01(value);}
	    }

	    public override float CurrentValue
	    {
	        get{ return this.canvasGroup.alpha; }
	        set{ this.canvasGroup.alpha = value; }
	    }

	    /// <summary>
	    /// Handlers are hooked in the constructor, so they are in place before any fade can start.
	    /// </summary>
	    public CanvasGroupFade()
	    {
	    	this.FadeInStart += this.EnableGameObject;
	    	this.FadeOutComplete += this.DisableGameObject;
	    }
	    
	    protected sealed override void Do2_Awake()
	    {
	    		this.canvasGroup = this.GetComponent<CanvasGroup>();
	    }

	    private void EnableGameObject()
	    { this.gameObject.SetActive(true);}

	    /// <summary>
	    /// With a min opacity above 0, the object stays active after fading out.
	    /// </summary>
	    private void DisableGameObject()
	    { if(this.canvasGroup.alpha == 0) this.gameObject.SetActive(false);}

	    public void EnableGroup()
	    {
	    	// Stopped first so that a running fade cannot overwrite the value on its next update;
	    	// this raises FadeComplete if a fade was running.
	    	this.StopFade();
	    	this.EnableGameObject();
	    	this.SetCurrentValueToMax();
	    }

	    public void DisableGroup()
   	    {
	    	this.StopFade();
	    	this.SetCurrentValueToMin();
	    	this.DisableGameObject();
	    }


	    /// <summary>
	    /// Sets alpha outside the fade without stopping it, so a running fade overwrites this value
	    /// on its next update.
	    /// </summary>
	    public void SetAlpha(float alpha)
	    {
	        this.CurrentValue = Mathf.Clamp01(alpha);
	    }
	}
}
