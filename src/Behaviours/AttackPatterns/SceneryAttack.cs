/*
 * Scenery element that fades through one material shared by all its sprites, its own included, and
 * otherwise uses only the base sequence.
 */
using UnityEngine;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.AttackPatterns
{
	public class SceneryAttack : AttackPatternElement<SceneryAttack, SceneryAttackAction>
	{
		private MaterialOpacityFade opacityFade = null;

		public sealed override AbstractOpacityFade OpacityFade
		{
			get { return opacityFade; }
		}

		protected sealed override void Do2_Awake()
		{
			opacityFade = GetComponent<MaterialOpacityFade>();

			foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
			{
				spriteRenderer.sharedMaterial = opacityFade.Material;
			}
		}
	}
}
