/*
 * Animates a moving block in an attack pattern. Its child sprites share one fading material, and
 * it slides between positions through a position fade. On appearing it jumps to its start
 * position, mirrored by InvertFactor, and starts its spike particles. Once fully visible the block
 * joins the platforms layer and its spikes the enemies layer. On disappearing both return to the
 * default layer, and the spikes emit during each fade.
 */
using System.Collections.Generic;
using UnityEngine;
using Priravia.Behaviours.Fading;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.AttackPatterns
{
	public class BlockAttack : AttackPatternElement<BlockAttack, BlockAttackAction>
	{
		private Vector2 startPosition = Vector2.zero;

		private SharedMaterialOpacityFade opacityFade = null;

		private List<ParticleSystem> spikesParticles = null;

		public PositionFade PositionFade { get; private set; }

		public sealed override AbstractOpacityFade OpacityFade
		{
			get { return opacityFade; }
		}

		#region Module Callbacks

		protected sealed override void Do2_Awake()
		{
			opacityFade = GetComponent<SharedMaterialOpacityFade>();
			// Collected once here and reused at every appear and disappear.
			spikesParticles = this.GetAllChildrenComponentsWithTag<ParticleSystem>("Enemy Spike");

			foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
			{
				// The root's own renderer keeps its material; only child renderers take the fade's
				// shared material, so one opacity change covers them all.
				if (spriteRenderer.gameObject != gameObject)
				{
					spriteRenderer.sharedMaterial = opacityFade.Material;
				}
			}

			Particles = this.GetChildWithTag("ParticlesChild").GetComponent<ParticleSystem>();
			// The emission rate scales with the block's world size.
			Particles.SetEmissionRateOverTime(ComputeParticlesRateOverTime(
				transform.lossyScale.x, transform.lossyScale.y));

			PositionFade = GetComponent<PositionFade>();
		}

		protected sealed override void Do2_Start()
		{
			// Captures the placed position as the fade's minimum and as the start point used on
			// every appearance.
			PositionFade.MinValue = PositionFade.CurrentValue;
			startPosition = PositionFade.CurrentValue;
		}

		#endregion

		protected sealed override void Do1_Appear(float fadeInTime)
		{
			// Example: a start of (3, 2) becomes (-3, 2) when the element is inverted.
			PositionFade.CurrentValue = Vector2.Scale(startPosition, InvertFactor);
			this.PlaySound("Sfx/Boss4b/BlockAppear");

			foreach (ParticleSystem spikes in spikesParticles)
			{
				if (!spikes.isPlaying)
				{
					spikes.Play();
				}
				spikes.SetEmissionEnabled(true);
			}
		}

		protected sealed override void Do1_PostAppear()
		{
			// The block becomes solid, and its spikes become enemy-layer, only after the fade-in
			// has finished.
			gameObject.layer = (int)Layer.Platforms;
			foreach (ParticleSystem spikes in spikesParticles)
			{
				spikes.gameObject.layer = (int)Layer.Enemies;
				spikes.SetEmissionEnabled(false);
			}
		}

		protected sealed override void Do1_Disappear(float fadeOutTime)
		{
			this.PlaySound("Sfx/Boss4b/BlockDisappear");

			foreach (ParticleSystem spikes in spikesParticles)
			{
				// Spikes leave the enemies layer as soon as the fade-out starts.
				spikes.gameObject.layer = (int)Layer.Default;
				spikes.SetEmissionEnabled(true);
			}
		}

		protected sealed override void Do1_PostDisappear()
		{
			gameObject.layer = (int)Layer.Default;
			foreach (ParticleSystem spikes in spikesParticles)
			{
				spikes.SetEmissionEnabled(false);
			}
		}
	}
}
