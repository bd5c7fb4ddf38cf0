/*
 * Holds scenery sprites at a configured minimum opacity and fades them up to a configured maximum.
 * It also silences the crystal aura sound on every Crystal while the scenery is hidden and
 * restarts that sound at fade-in.
 */
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Variation;
using UnityEngine;

namespace Priravia.Behaviours.Other
{
	using Main;

	[DisallowMultipleComponent]
	public class HiddenScenery : SpecialScenery<HiddenScenery>
	{
		[SerializeField]
		private float minOpacity;

		[SerializeField]
		private float maxOpacity = 1;

		public static void PrepareFadeIn()
		{
			foreach ( HiddenScenery instance in HiddenScenery.instances )
			{
				instance.Do1_PrepareFadeIn();
			}

			// Posts a stop for the aura sound event on each crystal's game object.
			foreach ( Crystal crystal in Trigger<Crystal>.Instances )
			{
				Fabric.EventManager.Instance.PostEvent( "Sfx/Crystal/Aura", Fabric.EventAction.StopSound, crystal.gameObject );
			}
		}

		public static void FadeIn( float fadeInTime )
		{
			foreach ( HiddenScenery instance in HiddenScenery.instances )
			{
				instance.Do1_FadeIn( fadeInTime );
			}

			foreach ( Crystal crystal in Trigger<Crystal>.Instances )
			{
				Fabric.EventManager.Instance.PostEvent( "Sfx/Crystal/Aura", crystal.gameObject );
			}
		}

		protected sealed override float MinOpacity
		{
			get
			{
				return this.minOpacity;
			}
		}

		protected sealed override float MaxOpacity
		{
			get
			{
				return this.maxOpacity;
			}
		}

		protected sealed override void Do2_PrepareFadeIn()
		{
			// These bounds replace the fade's own; when the sprite already had a fade, the base
			// class restores the saved bounds after fade-in.
			this.opacityFade.MinValue = this.minOpacity;
			this.opacityFade.MaxValue = this.maxOpacity;
			this.opacityFade.SetCurrentValueToMin();
		}

		protected sealed override void Do2_FadeIn( float fadeInTime )
		{
			this.opacityFade.FadeIn( fadeInTime );
		}
	}
}
