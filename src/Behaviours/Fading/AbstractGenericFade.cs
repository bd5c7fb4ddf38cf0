/*
 * Generic fade engine: a state machine over FadeState that drives CurrentValue from a saved start
 * value toward MaxValue or MinValue over timed phases, with optional waits between them. Every
 * start call goes through StartFade, which restarts the shared timer, records the state and start
 * value, and raises the start event. StandardUpdate then reads the timer, lerps through the
 * subclass's LerpValue, and at each phase end snaps to the limit, raises events and either chains
 * the next phase or stops. Subclasses provide Min/Max/CurrentValue, HandleInitValue and LerpValue,
 * and fetch their components in Do2_Awake.
 */
using Priravia.Engine.Core;
using Priravia.Timers;
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
	public abstract class AbstractGenericFade<T> : AbstractFade
	{	
		[SerializeField]
		private float fadeInTime = 1f;

		[SerializeField]
		private float fadeOutTime = 1f;

		[SerializeField]
		private float waitTime;

		/// <summary>
		/// Evaluated at the fraction of elapsed fade time; fading in uses it directly and fading
		/// out mirrors it.
		/// </summary>
		[SerializeField]
		[Tooltip("Start value should be 0, end value should be 1.")]
		[HideIfBool(HideType.Disable, "useCustomCurve", false)]
		private AnimationCurve customCurve;

		[SerializeField]
		[Tooltip("If true, the value will fade in/out using the custom curve, else a simple linear interpolation will be applied.")]
		private bool useCustomCurve = false;

		[SerializeField]
		[Tooltip("If MultiplyInitValue is selected, the entered value will be multiplied the initial value, " +
		"except if the value is of type Color in which case the entered value is just ignored and " +
		"replaced by the initial value.")]

		private FadeValueType minValueType;

		[SerializeField]
		[Tooltip("If MultiplyInitValue is selected, the entered value will be multiplied the initial value, " +
		"except if the value is of type Color in which case the entered value is just ignored and " +
		"replaced by the initial value.")]
		private FadeValueType maxValueType;

		/// <summary>
		/// Value at the start of the current fade phase, captured by StartFade. Every update lerps
		/// from it, not from the last value written.
		/// </summary>
		private T savedValue;
		/// <summary>
		/// Single timer reused by all phases; StartFade restarts it, so TimeSinceStarted always
		/// counts from the current phase.
		/// </summary>
		private Timer timer;

		public abstract T MinValue {get;set;}
		public abstract T MaxValue {get;set;}
		public abstract T CurrentValue {get;set;}
		
		/// <summary>
		/// Done whenever no fade runs; set by the constructor and by StopFade.
		/// </summary>
		public FadeState State {get; private set;}
		public sealed override float FadeInTime
		{
			get{ return this.fadeInTime;}
			// Negative durations are stored as 0, which makes the phase finish on its first
			// update.
			set{ this.fadeInTime = Mathf.Max(0, value);}
		}
		public sealed override float FadeOutTime
		{
			get{ return this.fadeOutTime;}
			set{ this.fadeOutTime = Mathf.Max(0, value);}
		}
		public sealed override float WaitTime
		{
			get{ return this.waitTime;}
			set{ this.waitTime = Mathf.Max(0, value);}
		}
		public bool UseCustomCurve
		{
			get{ return this.useCustomCurve;}
			set{ this.useCustomCurve = value;}
		}
		public AnimationCurve CustomCurve
		{
			get{ return this.customCurve;}
			set{ this.customCurve = value;}
		}

		public sealed override event GameEngineAction FadeInStart;
		public sealed override event GameEngineAction FadeOutStart;
		public sealed override event GameEngineAction FadeInComplete;
		public sealed override event GameEngineAction FadeOutComplete;
		public sealed override event GameEngineAction WaitComplete;
		public sealed override event GameEngineAction FadeComplete;

		private void OnFadeInStart()
		{
			if(this.FadeInStart != null) this.FadeInStart();
		}

		private void OnFadeOutStart()
		{
			if(this.FadeOutStart != null) this.FadeOutStart();
		}

		private void OnFadeInComplete()
		{
			if(this.FadeInComplete != null) this.FadeInComplete();
		}

		private void OnFadeOutComplete()
		{
			if(this.FadeOutComplete != null) this.FadeOutComplete();
		}

		private void OnWaitComplete()
		{
			if(this.WaitComplete != null) this.WaitComplete();
		}

		private void OnFadeComplete()
		{
			if(this.FadeComplete != null) this.FadeComplete();
		}
	    

	    /// <summary>
	    /// StartFade is what sets Active to true, and StopFade sets it back.
	    /// </summary>
	    protected override sealed bool StartsActive()
	    {
	        return false;
	    }

	    protected abstract T HandleInitValue(T paramValue, FadeValueType valueType);

		/// <summary>
		/// Reassigning each property to itself runs its setter, so the clamps here and in subclass
		/// setters also apply to values typed into the inspector.
		/// </summary>
		protected virtual void OnValidate()
		{
			this.FadeInTime = this.FadeInTime;
			this.FadeOutTime = this.FadeOutTime;
			this.WaitTime = this.WaitTime;
			this.MinValue = this.MinValue;
			this.MaxValue = this.MaxValue;
		}

	    protected sealed override void Do1_Awake()
	    {
	    	this.timer = this.CreateTimer(1f);
	        // Do2_Awake runs before the init values are resolved because multiply mode reads
	        // CurrentValue, which in subclasses needs the component fetched there.
	        this.Do2_Awake();
	        // Min and max are resolved once here. For example, a float min of 0.5 with
	        // MultiplyInitValue and a current value of 0.8 becomes 0.4.
	        this.MinValue = this.HandleInitValue(this.MinValue, this.minValueType);
	        this.MaxValue = this.HandleInitValue(this.MaxValue, this.maxValueType);
	    }

	    protected virtual void Do2_Awake(){}

		protected AbstractGenericFade()
	    {
	    	this.State = FadeState.Done;
	    }

	    /// <summary>
	    /// Start value for a fade toward targetValue; AngleFade overrides it to pick an equivalent
	    /// angle.
	    /// </summary>
	    public virtual T CurrentValueBeforeFadeTo(T targetValue)
	    {
	        return this.CurrentValue;
	    }

	    protected abstract T LerpValue(T savedValue, T targetValue, float interpolation);

	    protected sealed override void StandardUpdate()
		{
			// In waiting phases nothing changes until waitTime has elapsed. Then StartFade
			// restarts the timer in the fade direction and execution falls through, so the fade
			// branch below runs in the same update.
			if(this.State == FadeState.Wait_FadeIn || this.State == FadeState.Wait_FadeOut)
			{
				if(this.timer.TimeSinceStarted >= this.waitTime)
				{
					this.StartFade(this.State == FadeState.Wait_FadeIn ? FadeState.FadeIn : FadeState.FadeOut);
					this.OnWaitComplete();
				}
				else
				{ return;}
			}
			if(this.State == FadeState.FadeIn || this.State == FadeState.FadeIn_Wait_FadeOut)
			{
				// A zero duration lands here at once, so the division below never sees zero.
				if(this.timer.TimeSinceStarted >= this.fadeInTime)
				{
					// Snaps to the exact limit, since the last lerped frame is usually short of
					// it.
					this.SetCurrentValueToMax();
					this.OnFadeInComplete();
					// A plain FadeIn ends here, while BlinkIn chains into a wait followed by a
					// fade out.
					if(this.State == FadeState.FadeIn) this.StopFade();
					else this.StartFade(FadeState.Wait_FadeOut);
				}
				else
				{
					// For example, 0.5 s into a 2 s fade-in gives 0.25. With a linear curve the
					// value then sits a quarter of the way from savedValue to MaxValue.
					float interpolation = this.timer.TimeSinceStarted/this.FadeInTime;
					this.CurrentValue = this.LerpValue(this.savedValue, this.MaxValue,
						this.UseCustomCurve ? this.customCurve.Evaluate(interpolation) : interpolation);
				}
			}
			else if(this.State == FadeState.FadeOut || this.State == FadeState.FadeOut_Wait_FadeIn)
			{
				if(this.timer.TimeSinceStarted >= this.fadeOutTime)
				{
					this.SetCurrentValueToMin();
					this.OnFadeOutComplete();
					if(this.State == FadeState.FadeOut) this.StopFade();
					else this.StartFade(FadeState.Wait_FadeIn);
				}
				else
				{
					// The curve is mirrored as 1-curve(1-t). With t at 0.25 and a curve giving 0.6
					// at 0.75, the factor is 0.4, so fading out plays the fade-in motion in
					// reverse.
					float interpolation = this.timer.TimeSinceStarted/this.FadeOutTime;
					this.CurrentValue = this.LerpValue(this.savedValue, this.MinValue,
						this.UseCustomCurve ? 1-this.customCurve.Evaluate(1-interpolation) : interpolation);
				}
			}
		}
		
		// Through LerpValue, so that a colour fade that ignores alpha keeps it at the end too.
		public sealed override void SetCurrentValueToMax(){this.CurrentValue = this.LerpValue(this.MaxValue, this.MaxValue, 1f);}
		public sealed override void SetCurrentValueToMin(){this.CurrentValue = this.LerpValue(this.MinValue, this.MinValue, 1f);}
		
		/// <summary>
		/// Single entry point for all phases. The wait states capture no start value, because the
		/// fade state they switch to calls here again.
		/// </summary>
		private void StartFade(FadeState state)
		{
			this.timer.Start();
			this.State = state;
			this.Active = true;

			if(state == FadeState.FadeIn || state == FadeState.FadeIn_Wait_FadeOut)
			{
				// The start value is read now, so any change made to the target during a preceding
				// wait is the one faded from.
				this.savedValue = this.CurrentValueBeforeFadeTo(this.MaxValue);
				this.OnFadeInStart();
			}
			else if(state == FadeState.FadeOut || state == FadeState.FadeOut_Wait_FadeIn)
			{
				this.savedValue = this.CurrentValueBeforeFadeTo(this.MinValue);
				this.OnFadeOutStart();
			}
		}

		public sealed override void StopFade(bool triggerFadeComplete = true)
		{
			// Guarded by Active, so stopping an idle fade, or stopping twice, raises no
			// FadeComplete.
			if(this.Active)
			{
				this.timer.Stop();
				this.State = FadeState.Done;
				this.Active = false;

				if(triggerFadeComplete) this.OnFadeComplete();
			}
		}

		public sealed override void FadeIn(){this.StartFade(FadeState.FadeIn);}
		public sealed override void FadeOut(){this.StartFade(FadeState.FadeOut);}
		public sealed override void BlinkIn(){this.StartFade(FadeState.FadeIn_Wait_FadeOut);}
		public sealed override void BlinkOut(){this.StartFade(FadeState.FadeOut_Wait_FadeIn);}
		public sealed override void WaitAndFadeIn(){this.StartFade(FadeState.Wait_FadeIn);}
		public sealed override void WaitAndFadeOut(){this.StartFade(FadeState.Wait_FadeOut);}
		public sealed override bool IsFading(){ return this.State != FadeState.Done;}
	}
}
