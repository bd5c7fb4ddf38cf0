/*
 * Runs one timed element of an attack pattern. After an optional delay it fades the element in,
 * plays its serialized actions in order, waits, and then fades it out. Activate starts a coroutine
 * that drives the whole sequence. Along the way it calls virtual hooks at appear, post-appear,
 * disappear and post-disappear, so subclasses can add sounds, layers or movement. All waits use
 * the one timer created during awake. Start resets the opacity to its minimum before raising the
 * initialized event.
 */
using System.Collections.Generic;
using UnityEngine;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Timers;
using UnityEngine.Serialization;

namespace Priravia.Behaviours.AttackPatterns
{
	/// <summary>
	/// T is the concrete subclass, so actions receive it typed through the cast in the activation
	/// coroutine; A is the action type listed in the inspector.
	/// </summary>
	public abstract class AttackPatternElement<T, A> : BehaviourModule, IAttackPatternElement where T : AttackPatternElement<T, A> where A : AttackPatternAction<T, A>
	{
		private const float PARTICLES_RATE_OVER_TIME = 5f;

		
		[FormerlySerializedAs("FadeInTime")]
		[SerializeField] private float fadeInTime = 1f;
		/// <summary>
		/// Run in list order, each after its own DoAfter delay; an empty list goes straight to the
		/// disappear step.
		/// </summary>
		[SerializeField] private List<A> actions = new List<A>();
		[FormerlySerializedAs("FadeOutTime")]
		[SerializeField] private float fadeOutTime = 1f;

		/// <summary>
		/// When set, the element is mirrored horizontally if the first player stands at a positive
		/// x when the appear delay ends.
		/// </summary>
		[SerializeField] private bool invertIfPlayerOnRight = false;
		[SerializeField] private float appearAfter = 0f;
		/// <summary>
		/// Zero or less fades out right after the last action; otherwise the coroutine waits until
		/// CanDisapear returns true.
		/// </summary>
		[SerializeField] private float disappearAfter = 0f;

		private Timer timer = null;

		private bool initialized = false;

		public bool Inverted { get; private set; }
		public Vector2 InvertFactor { get; private set; }

		public abstract AbstractOpacityFade OpacityFade { get; }

		protected ParticleSystem Particles { get; set; }

		public bool Initialized
		{
			get { return initialized; }
			// Raises PatternElementInitialized only on a change from false to true; assigning true
			// again does nothing.
			private set
			{
				if (initialized != value)
				{
					initialized = value;
					if (initialized)
					{
						OnPatternElementInitialized();
					}
				}
			}
		}

		public event GameEngineAction PatternElementInitialized;
		public event GameEngineAction PatternElementFadeInComplete;
		public event GameEngineAction PatternElementFadeOutComplete;

		private void OnPatternElementInitialized()
		{
			if (PatternElementInitialized == null)
				return;
			PatternElementInitialized();
		}

		private void OnPatternElementFadeInComplete()
		{
			if (PatternElementFadeInComplete == null)
				return;
			PatternElementFadeInComplete();
		}

		private void OnPatternElementFadeOutComplete()
		{
			if (PatternElementFadeOutComplete == null)
				return;
			PatternElementFadeOutComplete();
		}

		#region Module Callbacks

		protected override bool StartsActive()
		{
			return true;
		}

		protected override void Do1_Awake()
		{
			// Every wait in the activation coroutine goes through this one timer.
			timer = CreateTimer(1f);

			// Subclasses assign Particles here, which is why the null check follows this call.
			Do2_Awake();

			if (Particles != null)
			{
				Particles.SetEmissionEnabled(false);
				RegisterParticleSystem(Particles);
			}
		}
		protected virtual void Do2_Awake()
		{
		}

		public sealed override void Do1_Start()
		{
			// Keeps the element invisible until it is activated.
			OpacityFade.SetCurrentValueToMin();

			Do2_Start();

			Initialized = true;
		}
		protected virtual void Do2_Start()
		{
		}

		#endregion

		public void Activate()
		{
			StartCoroutine(Do1_Activate());
		}
		private IEnumerator<object> Do1_Activate()
		{
			if (appearAfter > 0f)
			{
				yield return timer.WaitFor(appearAfter);
			}

			// Evaluated after the appear delay, so the player's position at that moment decides
			// the mirror; InvertFactor becomes (-1, 1) or (1, 1).
			Inverted = invertIfPlayerOnRight
				&& Player.FirstPlayer().transform.position.x > 0;

			InvertFactor = new Vector2(Inverted ? -1 : 1, 1);

			OpacityFade.SetCurrentValueToMin();
			OpacityFade.FadeIn(fadeInTime);

			Do1_Appear(fadeInTime);

			if (Particles != null)
			{
				if (!Particles.isPlaying)
				{
					Particles.Play();
				}
				Particles.SetEmissionEnabled(true);
			}

			// Particles emit only while the fade is running.
			yield return new WaitWhile(OpacityFade.IsFading);

			Particles?.SetEmissionEnabled(false);

			Do1_PostAppear();

			OnPatternElementFadeInComplete();

			foreach (A action in actions)
			{
				if (action.DoAfter > 0f)
				{
					yield return timer.WaitFor(action.DoAfter);
				}

				// The cast holds because T is constrained to the subclass. Each instruction the
				// action yields is passed on to Unity's coroutine runner.
				foreach (object instruction in action.Execute((T)this))
				{
					yield return instruction;
				}
			}

			if (disappearAfter > 0f)
			{
				// Starts the timer instead of waiting on it, so a subclass overriding CanDisapear
				// can end the wait early.
				timer.Start(disappearAfter);
				yield return new WaitUntil(CanDisapear);
			}

			OpacityFade.FadeOut(fadeOutTime);
			Do1_Disappear(fadeOutTime);

			Particles?.SetEmissionEnabled(true);

			yield return new WaitWhile(OpacityFade.IsFading);

			Particles?.SetEmissionEnabled(false);
			Do1_PostDisappear();

			OnPatternElementFadeOutComplete();
		}
		protected virtual void Do1_Appear(float fadeInTime)
		{
		}
		protected virtual void Do1_PostAppear()
		{
		}
		protected virtual void Do1_Disappear(float fadeOutTime)
		{
		}
		protected virtual void Do1_PostDisappear()
		{
		}

		/// <summary>
		/// Default condition: the timer started for disappearAfter has finished.
		/// </summary>
		protected virtual bool CanDisapear()
		{
			return timer.IsDone(false);
		}

		protected static float ComputeParticlesRateOverTime(float shapeWidth, float shapeHeight)
		{
			// The rate grows with the square root of the area; for a 2 by 2 shape the rate is 10.
			return PARTICLES_RATE_OVER_TIME * Mathf.Sqrt(shapeWidth * shapeHeight);
		}
	}
}
