/*
 * Raises or lowers a body of water between two levels. MoveTo moves the centre y, and while that
 * happens FixedUpdate rescales the height from the current y so the bottom edge stays fixed.
 * Registered floating platforms are repositioned on each step. Each trigger flips the direction
 * and swaps the up and down sounds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using Priravia.Behaviours.Move;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.Main {
	[RequireComponent(typeof(MoveTo))]
	[RequireComponent(typeof(Triggerable))]
	public class Water : MainBehaviourModule {
		[SerializeField]
		private float levelChange;

		private MoveTo moveTo;

		/// <summary>
		/// True means the water is at its upper level and the next trigger lowers it.
		/// </summary>
		private bool atMax;

		private float minY;

		private float maxY;

		private float minHeight;

		private float maxHeight;

		private readonly List<FloatingPlatform> floatingPlatforms = new List<FloatingPlatform>();



		public bool LevelChanging { get; private set; }



		protected override bool StartsActive() {
			return true;
		}

		protected override sealed void Do1_Awake() {
			moveTo = GetComponent<MoveTo>();
			moveTo.StopMoving += OnMoveToComplete;

			minY = maxY = transform.position.y;
			minHeight = maxHeight = transform.lossyScale.y;
			// Example: y 0, height 4 and levelChange 2 give maxY 1 and maxHeight 6. The bottom
			// edge stays at -2 at both levels, since 0 - 2 = -2 and 1 - 3 = -2.
			if (levelChange > 0.0f) {
				maxY += levelChange / 2;
				maxHeight += levelChange;
			}
			else {
				// The lower height must stay at least 1. With a height of 4, any levelChange below
				// -3 (for example -5) is raised to -3.
				if (levelChange < 1.0f - maxHeight) {
					Debug.LogWarning("Warning: water LevelChange value (" + levelChange + ") is to low! Changed to " + (1.0f - maxHeight)
						+ " because height is " + maxHeight + ".");
					levelChange = 1.0f - maxHeight;
				}
				minY += levelChange / 2;
				minHeight += levelChange;
				// A zero or negative levelChange lowers the minimum, so the water starts at its
				// maximum.
				atMax = true;
			}

			RegisterSelfSound("Sfx/Water");
		}

		public override sealed void Do1_Start() {
			float xScale = transform.lossyScale.x;

			ParticleSystem foamParticles = this.GetChildWithName("FoamParticles").GetComponent<ParticleSystem>();
			foamParticles.SetEmissionRateOverTime(xScale);
			foamParticles.Play();

			ParticleSystem bubbleParticles = this.GetChildWithName("BubbleParticles").GetComponent<ParticleSystem>();
			bubbleParticles.SetEmissionRateOverTime(xScale / 10.0f);
			bubbleParticles.Play();
		}

		public override sealed void Do1_FixedUpdate() {
			if (LevelChanging) {
				UpdateWater();
			}
		}

		public override sealed void OnTriggered() {
			// Targets the level opposite the current one. The atMax flip below records where the
			// water will end up.
			moveTo.MoveToward(transform.position.x, atMax ? minY : maxY);
			Fabric.EventManager.Instance.PostEvent(atMax ? "Sfx/Water/Up" : "Sfx/Water/Down", Fabric.EventAction.StopSound, gameObject);
			Fabric.EventManager.Instance.PostEvent(atMax ? "Sfx/Water/Down" : "Sfx/Water/Up", gameObject);
			atMax = !atMax;
			LevelChanging = true;
		}

		private void UpdateWater() {
			// InverseLerp gives the fraction of the travel completed so far, and Lerp turns it
			// into a height. Halfway between minY and maxY gives the average of the two heights.
			transform.SetLocalScaleY(Mathf.Lerp(minHeight, maxHeight, Mathf.InverseLerp(minY, maxY, transform.position.y)));
			foreach (FloatingPlatform floatingPlatform in floatingPlatforms) {
				floatingPlatform.UpdatePosition();
			}
		}

		public void RegisterFloatingPlatform(FloatingPlatform floatingPlatform) {
			if (!floatingPlatforms.Contains(floatingPlatform)) {
				floatingPlatforms.Add(floatingPlatform);
			}
		}

		public float WaterLevel() {
			// The top surface: the centre plus half the height.
			return transform.position.y + (transform.localScale.y / 2);
		}

		private void OnMoveToComplete() {
			LevelChanging = false;
			// A final update sets the exact end height after the last movement step.
			UpdateWater();
			// After the flip in OnTriggered, atMax names the direction just travelled, so this
			// stops the sound that started the move.
			Fabric.EventManager.Instance.PostEvent(atMax ? "Sfx/Water/Up" : "Sfx/Water/Down", Fabric.EventAction.StopSound, gameObject);
		}
	}
}
