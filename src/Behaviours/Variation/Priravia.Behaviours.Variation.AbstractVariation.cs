/*
 * Base for components that swing one float, CurrentValue, around StartValue along a wave scaled by
 * Magnitude. While the module is running, the phase lives in currentOffset as a time base;
 * otherwise it lives in cycleSave as a fraction of a period. Do1_OnRunningUpdate converts between
 * the two. Awake randomises magnitude, period and start phase once, picks the wave, runs Do2_Awake
 * and then fixes StartValue. Each StandardUpdate writes StartValue plus the scaled wave value at
 * the current cycle, and subclasses provide CurrentValue and optional hooks.
 */
namespace Priravia.Behaviours.Variation {
	using System.Collections.Generic;
	using UnityEngine;

	public abstract class AbstractVariation : StandardBehaviourModule {
		/// <summary>
		/// Shared by all instances and looked up by the inspector's type in Do1_Awake.
		/// </summary>
		private static readonly Dictionary<WaveType, Wave> Waves = new Dictionary<WaveType, Wave> {
					{WaveType.Sinusoidal, new SinusoidalWave()},
					{WaveType.CustomCurve, new CustomCurveWave()}
				};
		private const float MIN_PERIOD = 0.1F;

		[SerializeField, Tooltip("If true the variation is active by default, if false it must be activated later by another script.")]
		private bool startsActive = true;
		[SerializeField, Tooltip("Magnitude is a multiplier applied to the values given by the curve. For Horizontal/Vertical/Width/Height/Size -> units. For opacity -> percentage. For Angle -> degrees.")]
		private float magnitude = 1F;
		[SerializeField, Tooltip("If false update the current position to match the cycle and the start position, if true compute the start position, so the current position match the cycle.")]
		private bool keepStartPosition;
		[SerializeField, Tooltip("Define the type of curve the value will follow.")]
		private WaveType type;
		[SerializeField, Tooltip("Only used if Type = CustomCurve. Manually define the curve for one cycle.")]
		private AnimationCurve customCurve;
		[SerializeField, Tooltip("The duration (in seconds) of one period.")]
		private float period = 1F;
		[SerializeField, Tooltip("A random value between 0 and MagnitudeRandom is permanently added to the Magnitude.")]
		private float magnitudeRandom;
		[SerializeField, Tooltip("A random value (in seconds) between 0 and PeriodRandom is permanently added to the Period.")]
		private float periodRandom;
		[SerializeField, Range(0F, 1F), Tooltip("The start offset (in percent) in the cycle through the curve.")]
		private float periodOffset;
		[SerializeField, Range(0F, 1F), Tooltip("A random value (in percent) between 0 and PeriodOffsetRandom is permanently added to the PeriodOffset.")]
		private float periodOffsetRandom;
		[SerializeField, Range(0F, 1F), Tooltip("Not used if Type = CustomCurve. Define the time (in percent of the period) during which the value will stay at min/max. If 1, the curve will actually become a rectangle signal.")]
		private float pulseWidth;

		/// <summary>
		/// The time from which the cycle is derived while running; see OffsetFromCycle and
		/// CycleFromOffset.
		/// </summary>
		private float currentOffset;
		private float currentPulseWidth;
		/// <summary>
		/// Holds the phase while not running, so a paused variation resumes where it stopped.
		/// </summary>
		private float cycleSave;
		
		private Wave wave;

		protected abstract float CurrentValue { get; set; }

		public float StartValue { get; private set; }
		public float Magnitude {
			get {
				return this.magnitude;
			}
			set {
				this.magnitude = Mathf.Max(0F, value);
			}
		}
		public float Period {
			get {
				return this.period;
			}
			set {
				// The phase is read before the period changes and written back afterwards, so the
				// offset is rebuilt for the new period and the object does not jump.
				float cycle = this.Cycle;
				this.period = Mathf.Max(MIN_PERIOD, value);
				this.Cycle = cycle; // Retrieve currentOffset with the new period (because cycle is identical)
			}
		}
		public float MagnitudeRandom {
			get {
				return this.magnitudeRandom;
			}
			private set {
				this.magnitudeRandom = Mathf.Max(0F, value);
			}
		}
		public float PeriodRandom {
			get {
				return this.periodRandom;
			}
			private set {
				this.periodRandom = Mathf.Max(0F, value);
			}
		}
		public float PulseWidth {
			get {
				// This returns the runtime copy made in Do1_Awake, so later inspector edits to
				// pulseWidth do not reach the wave.
				return this.currentPulseWidth;
			}
			set {
				this.currentPulseWidth = Mathf.Clamp01(value);
			}
		}
		public float Cycle {
			get {
				return this.Running ? this.CycleFromOffset() : this.cycleSave;
			}
			set {
				// This wraps any value into [0, 1): 1.5 becomes 0.5, and -0.25 becomes -0.25 and
				// then 0.75.
				value %= 1F;
				if (value < 0F) {
					value += 1F;
				}
				if (this.Running) {
					this.currentOffset = this.OffsetFromCycle(value);
				} else {
					this.cycleSave = value;
				}
			}
		}

		protected override sealed bool StartsActive() {
			return this.startsActive;
		}

		private void OnValidate() {
			this.magnitude = Mathf.Max(0F, this.magnitude);
			this.magnitudeRandom = Mathf.Max(0F, this.magnitudeRandom);
			this.period = Mathf.Max(MIN_PERIOD, this.period);
			this.periodRandom = Mathf.Max(0F, this.periodRandom);
			this.pulseWidth = Mathf.Clamp01(this.pulseWidth);
		}

		protected override sealed void Do1_Awake() {
			// Each random extra is drawn once and replaces the inspector range. A magnitude of 1
			// with a magnitudeRandom of 0.5 becomes a fixed value in [1, 1.5].
			this.MagnitudeRandom = Random.Range(0F, this.magnitudeRandom);
			this.Magnitude = this.magnitude + this.MagnitudeRandom;
			this.PulseWidth = this.pulseWidth;
			this.PeriodRandom = Random.Range(0F, this.periodRandom);
			this.period = Mathf.Max(MIN_PERIOD, this.period + this.PeriodRandom);
			this.wave = Waves[this.type];
			this.cycleSave = this.periodOffset + Random.Range(0F, this.periodOffsetRandom);
			this.currentOffset = this.OffsetFromCycle(this.cycleSave);
			// The hook runs before CurrentValue is first read, so subclasses can prepare what
			// their getter and setter use.
			this.Do2_Awake();
			// Suppose the value is 5 and the scaled wave gives 1 at the start cycle. With
			// keepStartPosition, StartValue becomes 4 and the object stays at 5; without it,
			// StartValue is 5 and StandardUpdate moves the object to 6 at once.
			if (this.keepStartPosition) {
				this.StartValue = this.CurrentValue - this.ComputeValue(this.cycleSave);
			} else {
				this.StartValue = this.CurrentValue;
				this.StandardUpdate();
			}
		}

		protected virtual void Do2_Awake() {}

		protected override sealed void Do1_OnRunningUpdate() {
			if (this.Running) {
				// On resume, the saved fraction is turned back into an offset from the current
				// time, so paused time is skipped rather than replayed.
				this.currentOffset = this.OffsetFromCycle(this.cycleSave);
			} else {
				// This calls CycleFromOffset directly, because the Cycle getter would already
				// return the stale cycleSave once Running is false.
				this.cycleSave = this.CycleFromOffset();
				this.StandardUpdate();
			}
		}

		protected override sealed void StandardUpdate() {
			this.CurrentValue = this.StartValue + this.ComputeValue(this.Cycle);
		}

		private float CycleFromOffset() {
			// C# % keeps the dividend's sign, so once the current time passes the offset the
			// result lies in (0, 1]. With period 2, an offset of 8.5 and time 11: (8.5 - 11) % 2 =
			// -0.5, / 2 = -0.25, + 1 = 0.75.
			return (((this.currentOffset - this.GetCurrentTime()) % this.Period) / this.Period) + 1F;
		}

		private float OffsetFromCycle(float cycle) {
			// This is the inverse of CycleFromOffset. With cycle 0.25, period 2 and time 10 the
			// offset is 10 - 0.75 * 2 = 8.5, and at time 10 that gives cycle 0.25 again.
			return this.GetCurrentTime() - (1F - cycle) * this.Period;
		}

		private float ComputeValue(float cycle) {
			return this.Magnitude * this.wave.getValue(cycle, this.PulseWidth, this.customCurve);
		}

		public void StopVariation() {
			this.Active = false;
		}

		public void StopVariationAndResetValue() {
			this.StopVariation();
			// The value returns to the curve's baseline, not to where the object stood before
			// Awake moved it.
			this.CurrentValue = this.StartValue;
		}

		public void StopVariationAndSetValue(float value) {
			this.StopVariation();
			this.CurrentValue = value;
		}

		public void ResetVariationAndActivate(bool resetCycle = false, bool keepPosition = true) {
			this.ResetVariation(resetCycle, keepPosition);
			this.Active = true;
		}

		/// <summary>
		/// resetCycle restarts the wave at cycle 0 from the current value. Otherwise, keepPosition
		/// shifts StartValue so the curve passes through the current value at the current cycle;
		/// without it, the next update offsets the object by the wave value.
		/// </summary>
		public void ResetVariation(bool resetCycle, bool keepPosition = true) {
			this.Do1_ResetVariation(resetCycle);
			if (resetCycle) {
				this.StartValue = this.CurrentValue;
				this.Cycle = 0F;
			} else {
				if (keepPosition) {
					this.StartValue = this.CurrentValue - this.ComputeValue(this.Cycle);
				} else {
					this.StartValue = this.CurrentValue;
				}
			}
		}

		protected virtual void Do1_ResetVariation(bool resetCycle) {}
	}

}
