/*
 * Shares appear and disappear behaviour for attacks carried by a monster. The monster's sprite
 * fades in with a sound. When the element fades out, it plays a sound and kills the monster. The
 * disappear wait also ends as soon as the monster is no longer alive, so a defeated monster
 * removes its attack early.
 */
using UnityEngine;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.AttackPatterns
{
	public abstract class MonsterAttack<T, A, M> : AttackPatternElement<T, A> where T : MonsterAttack<T, A, M> where A : MonsterAttackAction<T, A, M>  where M : MonsterEnemy
	{
		public M Monster { get; private set; }

		public sealed override AbstractOpacityFade OpacityFade
		{
			get { return opacityFade; }
		}

		private SpriteOpacityFade opacityFade = null;

		#region Module Callbacks

		protected sealed override void Do2_Awake()
		{
			opacityFade = GetComponent<SpriteOpacityFade>();
			Particles = this.GetChildWithTag("ParticlesChild").GetComponent<ParticleSystem>();
			// The emission rate follows the object's world size through the base formula.
			Particles.SetEmissionRateOverTime(ComputeParticlesRateOverTime(
				transform.lossyScale.x, transform.lossyScale.y));

			// Fetched from the same game object; M selects which monster component.
			Monster = GetComponent<M>();
		}

		#endregion

		protected sealed override void Do1_Appear(float fadeOutTime)
		{
			this.PlaySound("Sfx/Boss4b/MonsterAppear");
		}

		protected sealed override void Do1_Disappear(float fadeOutTime)
		{
			this.PlaySound("Sfx/Boss4b/MonsterDisappear");
			Monster.Die();
		}

		protected override bool CanDisapear()
		{
			return base.CanDisapear() || !Monster.Alive;
		}
	}
}
