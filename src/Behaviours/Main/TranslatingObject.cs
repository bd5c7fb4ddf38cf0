/*
 * Moves an object between two points. The start is the MoveTo position at Awake, and the end is
 * the start plus (moveX, moveY). Moved selects which point to go to. A normal trigger animates the
 * move, while an instant trigger places the object there and stops movement. Subclasses hook in
 * through Do3_Awake and Do2_OnTriggered.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Priravia.Behaviours.Move;
using Priravia.Engine.Core;

namespace Priravia.Behaviours.Main {
	[RequireComponent(typeof(MoveTo))]
	public class TranslatingObject : MovingObject {
		[SerializeField]
		private float moveX;

		[SerializeField]
		private float moveY;

		private MoveTo moveTo;

		
		
		public Vector2 StartPosition { get; private set; }

		public Vector2 EndPosition { get; private set; }

		public MoveTo MoveTo { get { return moveTo; } }



		protected override sealed void Do2_Awake() {
			moveTo = GetComponent<MoveTo>();

			StartPosition = moveTo.Position;
			// Example: a start of (2, 1) with moveX 3 and moveY 0 gives an end of (5, 1).
			EndPosition = new Vector2(StartPosition.x + moveX, StartPosition.y + moveY);

			moveTo.StopMoving += OnStopMoving;

			// Called last, so subclass setup can use MoveTo and both positions.
			Do3_Awake();
		}

		protected virtual void Do3_Awake() {
		}

		protected override sealed void Do1_OnTriggered() {
			moveTo.MoveToward(Moved ? EndPosition : StartPosition);
			Do2_OnTriggered();
		}

		protected virtual void Do2_OnTriggered() {
		}

		protected override sealed void Do1_OnTriggeredInstantly() {
			moveTo.Position = (Moved ? EndPosition : StartPosition);
			// Stops any movement in progress so it cannot drag the object away from the snapped
			// position.
			moveTo.StopMove();
		}
	}
}
