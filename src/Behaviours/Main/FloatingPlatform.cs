/*
 * A platform tied to a Water object that follows the water level within a vertical range built
 * from its starting y and moveY. At Start it registers with the water and takes its first
 * position. UpdatePosition clamps the level into the range and sets Down, Up or Moving. The state
 * decides whether the collider child's vertical and angle variations run: always while Moving, and
 * according to the two flags at the clamped ends.
 */
using UnityEngine;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Behaviours.Variation;

namespace Priravia.Behaviours.Main
{
	public class FloatingPlatform : MainBehaviourModule
	{
		[SerializeField]
		private Water linkedWater;
		[SerializeField]
		private float moveY;
		/// <summary>
		/// From a start of y=2, moveY=3 gives [2, 5] and moveY=-3 gives [-1, 2].
		/// </summary>
		private float minY, maxY;

		private FloatingPlatformState state;

		private VerticalVariation verticalVar;
		private AngleVariation angleVar;

		[SerializeField]
		private bool movesWhenUp = true;
		[SerializeField]
		private bool movesWhenDown = true;
		/// <summary>
		/// The setter acts only on change. Stopping sets both variations back to 0, and restarting
		/// resets them before activating.
		/// </summary>
		private bool moving = true;

		// Engine attributes:

		public FloatingPlatformState State
		{
			get { return state; }
			private set
			{
				if (state != value)
				{
					state = value;
					switch (state)
					{
						case FloatingPlatformState.Down:
							Moving = movesWhenDown;
							break;
						case FloatingPlatformState.Up:
							Moving = movesWhenUp;
							break;
						default:
							Moving = true;
							break;
					}
				}
			}
		}

		public bool Moving
		{
			get { return moving; }
			private set
			{
				if (moving != value)
				{
					moving = value;
					if (moving)
					{
						verticalVar.ResetVariationAndActivate(false);
						angleVar.ResetVariationAndActivate(false);
					}
					else
					{
						verticalVar.StopVariationAndSetValue(0f);
						angleVar.StopVariationAndSetValue(0f);
					}
				}
			}
		}

		// Protected methods ---------------------------

		protected override bool StartsActive()
		{
			return true;
		}

		protected override sealed void Do1_Awake()
		{
			Transform colliderChild = this.GetChildWithTag(Tag.ColliderChild);
			verticalVar = colliderChild.GetComponent<VerticalVariation>();
			angleVar = colliderChild.GetComponent<AngleVariation>();
			minY = maxY = transform.position.y;
			if (moveY > 0f)
			{
				maxY += moveY;
			}
			else
			{
				minY += moveY;
			}
		}

		public sealed override void Do1_Start()
		{
			// The platform takes its position from the water right after registering.
			linkedWater.RegisterFloatingPlatform(this);
			UpdatePosition();
		}

		// Public methods ------------------------------

		public void UpdatePosition()
		{
			float waterLevel = linkedWater.WaterLevel();
			// With a range of [2, 5], a level of 1 gives y=2 (Down), 6 gives 5 (Up), and 3.5 gives
			// 3.5 (Moving). A level exactly on a bound counts as Down or Up.
			if (waterLevel <= minY)
			{
				DoUpdatePosition(minY, FloatingPlatformState.Down);
			}
			else if (waterLevel >= maxY)
			{
				DoUpdatePosition(maxY, FloatingPlatformState.Up);
			}
			else
			{
				DoUpdatePosition(waterLevel, FloatingPlatformState.Moving);
			}
		}

		// Private methods -----------------------------

		private void DoUpdatePosition(float waterLevel, FloatingPlatformState state)
		{
			// Only the y coordinate changes, and x is kept as is.
			transform.SetGlobalPosition2D(transform.position.x, waterLevel);
			State = state;
		}
	}
}
