/*
 * Copies the followed object's world position onto this transform on each standard update, on the
 * X axis, the Y axis or both. It does nothing if there is no target or both axis flags are off.
 */
using UnityEngine;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.Move {
	public class FollowObject : StandardBehaviourModule {
		public GameObject objectToFollow;

		[Tooltip("If true the variation is active by default, if false it must be activated later by another script.")]
		[SerializeField]
		private bool startsActive = true;

		public bool followX = true;

		public bool followY;

		protected override sealed bool StartsActive() {
			return startsActive;
		}

		protected override sealed void StandardUpdate() {
			if (objectToFollow != null) {
				if (followX || followY) {
					Vector2 cameraPosition = objectToFollow.transform.position;
					if (followX) {
						if (followY) {
							transform.SetGlobalPosition2D(cameraPosition);
						}
						else {
							transform.SetGlobalPositionX(cameraPosition.x);
						}
					}
					else {
						// Reached only when followY is set and followX is not.
						transform.SetGlobalPositionY(cameraPosition.y);
					}
				}
			}
		}
	}
}
