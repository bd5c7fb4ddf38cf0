/*
 * Fades a whole block pattern in and out through one material shared by every child sprite.
 * Activation fades in and Deactivate fades out. When the fade-out completes the pattern ends, and
 * the end-of-pattern script then waits a short margin.
 */
using System.Collections.Generic;
using UnityEngine;
using Priravia.Behaviours.Fading;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.AttackPatterns
{
	public class BlockPattern : AbstractPattern
	{
		private const float END_TIME_MARGIN = 0.2f;

		private MaterialOpacityFade materialFade = null;

		protected sealed override void Do2_Awake()
		{
			materialFade = GetComponent<MaterialOpacityFade>();
			// Subscribed in awake, so the pattern ends only after it has fully faded out.
			materialFade.FadeOutComplete += TriggerEndOfPattern;
		}

		protected sealed override void Do2_Start()
		{
			foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
			{
				spriteRenderer.sharedMaterial = materialFade.Material;
			}
			materialFade.SetCurrentValueToMin();
		}

		protected sealed override void Do1_Activate()
		{
			materialFade.FadeIn();
		}

		public void Deactivate()
		{
			materialFade.FadeOut();
		}

		protected override IEnumerable<object> EndOfPatternScript()
		{
			yield return timer.WaitFor(END_TIME_MARGIN);
		}
	}
}
