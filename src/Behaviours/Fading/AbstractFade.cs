/*
 * Fade API with no generic value, where durations, events and start and stop calls are all
 * abstract. The concrete overloads here only store the given durations through the abstract
 * properties and then call the matching parameterless start. Callers can therefore drive any fade
 * through this type, whatever value it animates. The durations stay set after the call, so a later
 * parameterless FadeIn reuses them.
 */
using Priravia.Engine.Core;

namespace Priravia.Behaviours.Fading
{
	public abstract class AbstractFade : StandardBehaviourModule
	{
		public abstract float FadeInTime {get;set;}
		public abstract float FadeOutTime {get;set;}
		public abstract float WaitTime {get;set;}

		public void FadeIn(float fadeInTime)
	    {
	    	this.FadeInTime = fadeInTime;
	    	this.FadeIn();
	    }

		public void FadeOut(float fadeOutTime)
		{
			this.FadeOutTime = fadeOutTime;
			this.FadeOut();
		}

		/// <summary>
		/// Fades out, waits, then fades back in; all three times are stored before the sequence
		/// starts.
		/// </summary>
		public void BlinkOut(float fadeOutTime, float waitTime, float fadeInTime)
		{
			this.FadeOutTime = fadeOutTime;
			this.WaitTime = waitTime;
			this.FadeInTime = fadeInTime;
			
			this.BlinkOut();
		}

		/// <summary>
		/// Mirror of BlinkOut: fades in, waits, then fades out.
		/// </summary>
		public void BlinkIn(float fadeInTime, float waitTime, float fadeOutTime)
		{
			this.FadeInTime = fadeInTime;
			this.WaitTime = waitTime;
			this.FadeOutTime = fadeOutTime;

			this.BlinkIn();
		}

		public void WaitAndFadeIn(float waitTime, float fadeInTime)
		{
			this.WaitTime = waitTime;
			this.FadeInTime = fadeInTime;

			this.WaitAndFadeIn();
		}

		public void WaitAndFadeOut(float waitTime, float fadeOutTime)
		{
			this.WaitTime = waitTime;
			this.FadeOutTime = fadeOutTime;

			this.WaitAndFadeOut();
		}

		/// <summary>
		/// true picks FadeIn and false picks FadeOut, each using the durations already stored.
		/// </summary>
		public void Fade(bool active)
		{
			if(active)
			{
				this.FadeIn();
			}
			else
			{
				this.FadeOut();
			}
		}

		public void Fade(bool active, float fadeTime)
		{
			if(active)
			{
				this.FadeIn(fadeTime);
			}
			else
			{
				this.FadeOut(fadeTime);
			}
		}

		public abstract event GameEngineAction FadeInStart;
		public abstract event GameEngineAction FadeOutStart;
		public abstract event GameEngineAction FadeInComplete;
		public abstract event GameEngineAction FadeOutComplete;
		public abstract event GameEngineAction WaitComplete;
		public abstract event GameEngineAction FadeComplete;
		public abstract void SetCurrentValueToMax();
		public abstract void SetCurrentValueToMin();
		/// <summary>
		/// Passing false stops without raising FadeComplete.
		/// </summary>
		public abstract void StopFade(bool triggerFadeComplete = true);
		public abstract void FadeIn();
		public abstract void FadeOut();
		public abstract void BlinkIn();
		public abstract void BlinkOut();
		public abstract void WaitAndFadeIn();
		public abstract void WaitAndFadeOut();
		public abstract bool IsFading();
	}
}
