/*
 * Moves scenery sprites onto the "Cutscene Foreground" sorting layer during a cutscene, fades in
 * those not visible from the start, and later puts each sprite back on its original layer. The
 * static methods broadcast to every registered instance and are meant to run as PrepareFadeIn,
 * then FadeIn, then ResetToNormalLayer. The shared base class handles the fade component and the
 * opacity variation.
 */
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Variation;
using UnityEngine;

namespace Priravia.Behaviours.Other
{
	[DisallowMultipleComponent]
	public class CutsceneScenery : SpecialScenery<CutsceneScenery>
	{
		[SerializeField]
		private bool visibleFromStart;

		[SerializeField]
		private bool instantFadeIn;

		/// <summary>
		/// Sorting order used inside the cutscene layer.
		/// </summary>
		[SerializeField]
		private int orderInLayerDuringCutscene;

		private SpriteRenderer spriteRenderer;
		private string originalSortingLayer;
		private int originalOrderInLayer;

		public static void PrepareFadeIn()
		{
			foreach ( CutsceneScenery instance in SpecialScenery<CutsceneScenery>.instances )
			{
				instance.Do1_PrepareFadeIn();
			}
		}

		public static void FadeIn( float fadeInTime )
		{
			foreach ( CutsceneScenery instance in SpecialScenery<CutsceneScenery>.instances )
			{
				instance.Do1_FadeIn( fadeInTime );
			}
		}

		public static void ResetToNormalLayer()
		{
			foreach ( CutsceneScenery instance in SpecialScenery<CutsceneScenery>.instances )
			{
				instance.Do1_ResetToNormalLayer();
			}
		}

		protected sealed override float MinOpacity
		{
			get
			{
				return 0;
			}
		}

		protected sealed override float MaxOpacity
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// Captures the layer and order before any cutscene changes them, so that
		/// ResetToNormalLayer can restore them.
		/// </summary>
		protected sealed override void Do2_Awake()
		{
			this.spriteRenderer = this.GetComponent<SpriteRenderer>();
			this.originalSortingLayer = this.spriteRenderer.sortingLayerName;
			this.originalOrderInLayer = this.spriteRenderer.sortingOrder;
		}

		protected sealed override void Do2_PrepareFadeIn()
		{
			this.spriteRenderer.sortingLayerName = "Cutscene Foreground";
			this.spriteRenderer.sortingOrder = this.orderInLayerDuringCutscene;

			// Sprites that should appear during the cutscene start fully transparent; visible ones
			// are left as they are and only get an instant fade at fade-in.
			if ( !this.visibleFromStart )
			{
				this.opacityFade.SetCurrentValueToMin();
			}
		}

		protected sealed override void Do2_FadeIn( float fadeInTime )
		{
			if ( !this.visibleFromStart )
			{
				// With instantFadeIn set, a hidden sprite appears through a zero-length fade
				// instead of taking the given time.
				if ( this.instantFadeIn )
				{
					this.opacityFade.FadeIn( 0 );
				}
				else
				{
					this.opacityFade.FadeIn( fadeInTime );
				}
			}
			else
			{
				// An instant fade lets the fade complete, so the opacity variation resumes.
				this.opacityFade.FadeIn( 0 );
			}
		}

		/// <summary>
		/// Restores only the sorting; opacity and variation are restored by the base class when the
		/// fade completes.
		/// </summary>
		private void Do1_ResetToNormalLayer()
		{
			this.spriteRenderer.sortingLayerName = this.originalSortingLayer;
			this.spriteRenderer.sortingOrder = this.originalOrderInLayer;
		}
	}
}
