/*
 * Base class for scenery that takes part in a scripted fade-in, keeping a static list of live
 * instances for each concrete type T. Do1_PrepareFadeIn pauses opacity variation, saves the
 * existing fade settings or adds a fade component, then calls the subclass hook. Do1_FadeIn starts
 * the fade and waits for FadeInComplete, which restores the saved settings and resumes variation.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Variation;
using UnityEngine;

namespace Priravia.Behaviours.Other
{
	[RequireComponent( typeof( SpriteRenderer ) )]
	public abstract class SpecialScenery<T> : BehaviourModule
		where T : SpecialScenery<T>
	{
		/// <summary>
		/// Set when a fade component existed before preparation, meaning its settings were saved
		/// and must be restored.
		/// </summary>
		protected bool hasFade;
		protected float savedMinOpacity;
		protected float savedMaxOpacity;
		protected float savedFadeInTime;
		protected SpriteOpacityFade opacityFade;
		protected OpacityVariation opacityVar;

		protected abstract float MinOpacity
		{
			get;
		}

		protected abstract float MaxOpacity
		{
			get;
		}

		protected sealed override bool StartsActive()
		{
			return true;
		}

		protected sealed override void Do1_Awake()
		{
			// The cast relies on the constraint that T is the deriving class itself.
			SpecialScenery<T>.instances.Add( ( T ) this );
			this.opacityFade = this.GetComponent<SpriteOpacityFade>();
			this.opacityVar = this.GetComponent<OpacityVariation>();
			this.Do2_Awake();
		}

		protected virtual void Do2_Awake()
		{
		}

		protected sealed override void OnDestroy()
		{
			SpecialScenery<T>.instances.Remove( ( T ) this );
		}

		protected void Do1_PrepareFadeIn()
		{
			if ( this.opacityVar != null )
			{
				this.opacityVar.Active = false;
			}
			if ( this.opacityFade != null )
			{
				this.hasFade = true;
				this.savedMinOpacity = this.opacityFade.MinValue;
				this.savedMaxOpacity = this.opacityFade.MaxValue;
				this.savedFadeInTime = this.opacityFade.FadeInTime;
			}
			else
			{
				// A sprite without a fade gets one added and registered with Manager; hasFade
				// stays false, so no settings are restored afterward.
				this.opacityFade = this.gameObject.AddComponent<SpriteOpacityFade>();
				Manager.RegisterNewModule( this.opacityFade );
			}
			this.Do2_PrepareFadeIn();
		}

		protected virtual void Do2_PrepareFadeIn()
		{
		}

		protected void Do1_FadeIn( float fadeInTime )
		{
			// Because the handler is subscribed before the subclass starts the fade, a completion
			// raised during that call is still handled.
			this.opacityFade.FadeInComplete += OnFadeInComplete;
			this.Do2_FadeIn( fadeInTime );
		}

		protected virtual void Do2_FadeIn( float fadeInTime )
		{
		}

		private void OnFadeInComplete()
		{
			// Unsubscribing here makes the handler run once per fade.
			this.opacityFade.FadeInComplete -= OnFadeInComplete;

			if ( this.hasFade )
			{
				this.opacityFade.MinValue = this.savedMinOpacity;
				this.opacityFade.MaxValue = this.savedMaxOpacity;
				this.opacityFade.FadeInTime = this.savedFadeInTime;
			}
			if ( this.opacityVar != null )
			{
				this.opacityVar.Active = true;
			}
		}

		/// <summary>
		/// As a static field of a generic class, this list is separate for each T, so
		/// CutsceneScenery and HiddenScenery instances never share it.
		/// </summary>
		protected static readonly List<T> instances = new List<T>();
	}
}
