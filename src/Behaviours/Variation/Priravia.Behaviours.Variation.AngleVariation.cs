/*
 * Varies the local angle in degrees. The angle is read from the transform, and writes go through a
 * RotationModifier created in Do2_Awake; the setter falls back to writing the transform directly
 * while no modifier exists. The class also implements ITransformModifier by forwarding to its own
 * Component members, and reports ModifyingTransform while the variation is Active.
 */
namespace Priravia.Behaviours.Variation {
	using Priravia.Engine.Tools;

	[UnityEngine.DisallowMultipleComponent]
	public class AngleVariation : AbstractVariation, IRotationModifier, ITransformModifier {
		[UnityEngine.SerializeField, UnityEngine.Tooltip("If true, the object will be moved using its transform, even if it has a RigidBody component.")]
		private bool ignoreRigidBody;

		private RotationModifier rotationModifier;

		protected override float CurrentValue {
			get {
				return this.transform.GetLocalAngle();
			}
			set {
				if (this.rotationModifier != null) {
					this.rotationModifier.Set(value, false);
				} else {
					this.transform.SetLocalAngle(value);
				}
			}
		}

		public bool IgnoreRigidBody {
			get {
				return this.ignoreRigidBody;
			}
		}

		public bool ModifyingTransform {
			get {
				return this.Active;
			}
		}

		protected override sealed void Do2_Awake() {
			// Do2_Awake runs before the base class first sets CurrentValue, so even that first
			// write goes through the modifier.
			this.rotationModifier = new RotationModifier(this);
		}

		protected void OnTransformParentChanged() {
			// Unity sends this message when the parent changes, which lets the modifier refresh
			// its view of the hierarchy.
			this.rotationModifier.UpdateHierarchy();
		}

		/// <summary>
		/// These explicit implementations forward to the inherited Component members of the same
		/// names.
		/// </summary>
		UnityEngine.Transform ITransformModifier.transform {
			get {
				return this.transform;
			}
		}

		T ITransformModifier.GetComponent<T>() {
			return this.GetComponent<T>();
		}

		T[] ITransformModifier.GetComponentsInParent<T>() {
			return this.GetComponentsInParent<T>();
		}
	}

}
