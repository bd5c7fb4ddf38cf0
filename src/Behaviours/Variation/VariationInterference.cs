using Priravia.Timers;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Behaviours.Variation {
	/// <summary>
	/// Use this behaviour to alter the effect of a variation (speed, amplitude, etc) for a given time. Effect can decreases linearly over time.
	/// </summary>
	public class VariationInterference : BehaviourModule {

		[SerializeField]
		[Tooltip("Define how long (in seconds) the variation will be affected.")]
		private float duration = 5;
		[SerializeField]
		[Tooltip("Define how many times the variation will be updated while affected. The effect of the interference will dicrease linearly at each step. More steps means more smoothness, but also more computation.")]
		private int steps = 10;
		[SerializeField]
		[Tooltip("Which parameters of which variations do you want to affect?")]
		private List<InterferenceParameter> parameters = new List<InterferenceParameter>();

		public IList<InterferenceParameter> Parameters {
			get;
			private set;
		}

		public float Duration {
			get {
				return duration;
			}
			// Keeps the 0.1 s lower bound and changes the tick length of the running timer as
			// well, so 5 s over 10 steps gives 0.5 s per tick.
			set {
				if (duration != value) {
					duration = Mathf.Max(0.1f, value);
					timer.Duration = duration / steps;
				}

			}
		}

		private Timer timer;
		private int currentStep;
		/// <summary>
		/// Setting a step applies the blend at once: progression = step/steps, so step 10 of 10
		/// gives the interference value and 0 gives the normal one.
		/// </summary>
		private int CurrentStep {
			get {
				return currentStep;
			}
			set {
				currentStep = value;
				float progression = (float)currentStep / steps;

				// Loops over the raw list; entries are expected to have var resolved in Do1_Awake,
				// or this will fail.
				foreach (InterferenceParameter param in parameters) {
					switch (param.param) {
						case VariationParameterType.Magnitude:
							param.var.Magnitude = Mathf.Lerp(param.normalValue, param.value, progression);
							break;
						case VariationParameterType.Period:
							param.var.Period = Mathf.Lerp(param.normalValue, param.value, progression);
							break;
					}
				}
				// Any step above zero schedules the next tick; reaching zero stops the timer chain
				// and makes the module inactive.
				if (value > 0) {
					timer.Start();
					Active = true;
				} else {
					Active = false;
				}
			}
		}

		protected override bool StartsActive() {
			return false;
		}

		/// <summary>
		/// Keeps the duration/steps division from hitting zero or a negative.
		/// </summary>
		private void OnValidate() {
			duration = Mathf.Max(0.1f, duration);
			steps = Mathf.Max(1, steps);
		}

		protected sealed override void Do1_Awake() {
			// Callers get a read-only view of the list; the entries inside can still be changed.
			Parameters = parameters.AsReadOnly();

			// Built before the loop so the Duration setter and the step logic always have a timer.
			timer = CreateTimer(duration / steps);
			foreach (InterferenceParameter param in parameters) {
				/** Enum VariationType is used to determine which AbstractVariation script to look for.
				 * Warning: Be sure to update the enum if you add new AbstractVariation scripts.
				 * Be sure that all the scripts you want to affect are already placed on this gameObject, because GetComponent is used here.
				 * Or if you're not lazy: check the fields used for GetComponent are not null when using them :p */
				switch (param.type) {
					case VariationType.Vertical:
						param.var = GetComponent<VerticalVariation>();
						break;
					case VariationType.Horizontal:
						param.var = GetComponent<HorizontalVariation>();
						break;
					case VariationType.Size:
						param.var = GetComponent<SizeVariation>();
						break;
					case VariationType.Width:
						param.var = GetComponent<WidthVariation>();
						break;
					case VariationType.Height:
						param.var = GetComponent<HeightVariation>();
						break;
					case VariationType.Opacity:
						param.var = GetComponent<OpacityVariation>();
						break;
					case VariationType.Angle:
						param.var = GetComponent<AngleVariation>();
						break;
					default:
						Debug.LogError("Unknown variation type : " + param.type);
						break;
				}
				// The normal value is stored once at Awake; changes made to the variation later
				// are not picked up, and lerps go back to this value.
				switch (param.param) {
					case VariationParameterType.Magnitude:
						param.normalValue = param.var.Magnitude;
						param.value += param.var.MagnitudeRandom;
						break;
					case VariationParameterType.Period:
						param.normalValue = param.var.Period;
						param.value += param.var.PeriodRandom;
						break;
					default:
						Debug.LogError("Unknown variation parameter : " + param.param);
						break;
				}
			}
		}
		
		/// <summary>
		/// One step is taken off per finished tick; the CurrentStep setter restarts the timer while
		/// steps remain.
		/// </summary>
		public sealed override void Do1_Update() {
			if (timer.IsDone()) {
				--CurrentStep;
			}
		}
		
		public void StartInterference() {
			CurrentStep = steps;
		}

		/// <summary>
		/// The check avoids setting every parameter again when the interference is already over.
		/// </summary>
		public void StopInterference() {
			if (CurrentStep != 0) {
				CurrentStep = 0;
			}
		}
	}
}
