/*
 * A firefly that idles at its start point with horizontal and vertical variations. After
 * GoToLantern or GoBackToWall, it waits its own random delay, then moves either to a fixed
 * jittered spot around the lantern's light or back to its start. On arrival it restarts both
 * variations, using lantern-specific period and magnitude or restoring the values it captured in
 * Init. FireflyWall creates these fireflies and calls the two methods.
 */
using UnityEngine;
using Priravia.Timers;
using Priravia.Behaviours.Move;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Behaviours.Variation;

namespace Priravia.Behaviours.Main
{
	public class Firefly : MainBehaviourModule
	{
		// Private constants:

		private const float MAX_MOVE_DELAY = 0.5f;
		private const float POS_RANDOM_ON_LANTERN = 0.8f;
		private const float HORIZONTAL_VAR_PERIOD_ON_LANTERN = 4f;
		private const float HORIZONTAL_VAR_MAGNITUDE_ON_LANTERN = 1.2f;
		private const float CYCLE_OFFSET_MIN = 0f;
		private const float CYCLE_OFFSET_MAX = 1f;

		// Private attributes:

		private Vector2 lanternPosRand;
		private Vector2 startPosition;
		private float startHorizontalVarPeriod;
		private float startHorizontalVarMagnitude;
		private FireflyLantern lantern;

		private Timer timer;

		private MoveTo moveTo;
		private HorizontalVariation horizontalVar;
		private VerticalVariation verticalVar;

		// Protected methods ---------------------------

		protected override bool StartsActive()
		{
			return true;
		}

		protected override sealed void Do1_Awake()
		{
			// Each firefly gets its own delay between 0 and 0.5, so a group sets off at staggered
			// times.
			timer = CreateTimer(Random.Range(0, MAX_MOVE_DELAY));
			moveTo = GetComponent<MoveTo>();
			horizontalVar = GetComponent<HorizontalVariation>();
			verticalVar = GetComponent<VerticalVariation>();
			moveTo.StopMoving += OnMoveToComplete;
		}

		// Public methods ------------------------------

		public void Init(float x, float y)
		{
			transform.SetGlobalPosition2D(x, y);
			startPosition = new Vector2(x, y);
			// The jitter is fixed per firefly, so it returns to the same relative spot at every
			// lantern. At move time it is scaled by the lantern's x scale: (0.5, -0.3) at scale 2
			// becomes (1, -0.6).
			lanternPosRand =
				new Vector2(Random.Range(-POS_RANDOM_ON_LANTERN, POS_RANDOM_ON_LANTERN), Random.Range(-POS_RANDOM_ON_LANTERN, POS_RANDOM_ON_LANTERN));
			// Captured here so that OnMoveToComplete can restore the wall values after a lantern
			// has changed them.
			startHorizontalVarPeriod = horizontalVar.Period;
			startHorizontalVarMagnitude = horizontalVar.Magnitude;
			horizontalVar.ResetVariation(false);
			verticalVar.ResetVariation(false);
		}

		public sealed override void Do1_Update()
		{
			// Once the timer reports done, each update stops the variations and reissues the move.
			// The target is recomputed on every call, so it follows the lantern's current
			// position.
			if (timer.IsDone())
			{
				horizontalVar.Active = false;
				verticalVar.Active = false;
				if (lantern == null)
				{
					moveTo.MoveToward(startPosition);
				}
				else
				{
					moveTo.MoveToward(lantern.LightPos + lanternPosRand * lantern.transform.lossyScale.x);
				}
			}
		}

		public void GoToLantern(FireflyLantern lantern)
		{
			this.lantern = lantern;
			timer.Start();
		}

		public void GoBackToWall()
		{
			lantern = null;
			timer.Start();
		}

		// Private methods -----------------------------

		private void OnMoveToComplete()
		{
			// The lantern is checked at arrival time, so GoBackToWall being called during the move
			// selects the wall values.
			if (lantern == null)
			{
				horizontalVar.Period = startHorizontalVarPeriod;
				horizontalVar.Magnitude = startHorizontalVarMagnitude;
			}
			else
			{
				horizontalVar.Period = HORIZONTAL_VAR_PERIOD_ON_LANTERN;
				// Example: a lantern with x scale 1.5 gives magnitude 1.8 and period 4.
				horizontalVar.Magnitude = lantern.transform.lossyScale.x * HORIZONTAL_VAR_MAGNITUDE_ON_LANTERN;
			}
			horizontalVar.ResetVariationAndActivate(false);
			verticalVar.ResetVariationAndActivate(false);
		}
	}
}
