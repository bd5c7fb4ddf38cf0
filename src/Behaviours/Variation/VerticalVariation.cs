/*
 * Drives an object's local Y position as the varied value. Once Do2_Awake has created the
 * PositionModifier, writes go through it with the current X kept; before that, the transform's Y
 * is set directly.
 */
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Variation {
	/// <summary>
	/// A variation of an object's vertical position.
	/// </summary>
	[DisallowMultipleComponent]
	public class VerticalVariation : AbstractVariation, IPositionModifier {
		
		[SerializeField]
		[Tooltip("If true, the object will be moved using its transform, even if it has a RigidBody component.")]
		private bool ignoreRigidBody;

		private PositionModifier positionModifier;
		public bool IgnoreRigidBody {
			get { return ignoreRigidBody; }
		}

		/// <summary>
		/// Exposes Active as the flag IPositionModifier asks for, so the transform counts as
		/// modified only while this variation runs.
		/// </summary>
		public bool ModifyingTransform {
			get { return Active; }
		}

		override protected float CurrentValue {
			get {
				return transform.localPosition.y;
			}
			set {
				if (positionModifier != null) {
					positionModifier.Set(new Vector2(transform.localPosition.x, value), false);
				} else {
					transform.SetLocalPositionY(value);
				}
			}
		}

		protected sealed override void Do2_Awake() {
			positionModifier = new PositionModifier(this);
		}

		/// <summary>
		/// Keeps the modifier's view of the hierarchy current whenever the parent changes.
		/// </summary>
		protected void OnTransformParentChanged() {
			positionModifier.UpdateHierarchy();
		}
	}
}
