/*
 * Moves the slime in a straight line at a fixed speed along an angle taken from its rotation, but
 * only while canMove is set. Hitting a wall stops it, reverses the angle, flips the sprite and
 * plays the "Turn" animation. Movement resumes when the default animation starts again. Awake
 * stores the starting angle and flip so ResetMonster can restore them.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.Main {
	public class Slime : BasicEnemy {
		private Transform teleportRefPoint;

		[Range(0, 50)]
		[SerializeField]
		private float startSpeed = 3.125f;

		/// <summary>
		/// Starts false, so the slime stays still until Do1_OnDefaultAnimationStart runs.
		/// </summary>
		private bool canMove;

		private float direction;

		private float speed;

		private bool initFlipX;

		private float initDirection;



		protected override sealed string AllSounds { get { return "Sfx/Enemies/Slime"; } }



		protected override sealed void Do3_Awake() {
			teleportRefPoint = this.GetChildWithName("TeleportRefPoint");

			// Example: a z rotation of 90 with a flipped sprite gives (90 + 180) % 360 = 270.
			direction = transform.eulerAngles.z;
			speed = startSpeed;
			if (SpriteRenderer.flipX) {
				direction = (direction + 180.0f) % 360.0f;
			}

			initDirection = direction;
			initFlipX = SpriteRenderer.flipX;
		}

		protected override sealed void ResetMonster() {
			direction = initDirection;
			SpriteRenderer.flipX = initFlipX;
		}

		protected override sealed void Do2_FixedUpdate() {
			if (canMove) {
				// With the default speed, each step covers speed * Time.deltaTime, for example
				// 3.125 * 0.02 = 0.0625 units.
				transform.position = transform.position.MovedToward(direction, speed * Time.deltaTime);
			}
		}

		protected override sealed void Do2_Die() {
			canMove = false;
		}

		protected override sealed void OnWallCollision(Collider2D collider) {
			canMove = false;

			// Reversal wraps around: 270 becomes 450 % 360 = 90.
			direction = (direction + 180.0f) % 360.0f;
			SpriteRenderer.flipX = !SpriteRenderer.flipX;

			SpriteAnimator.SetTrigger("Turn");
			Fabric.EventManager.Instance.PostEvent(MoveSound, Fabric.EventAction.StopSound, gameObject);
		}

		protected override sealed void Do1_OnDefaultAnimationStart() {
			canMove = true;
		}

		public override sealed Vector3 TeleportRefPoint() {
			return teleportRefPoint.position;
		}
	}
}
