/*
 * Fades an object's local angle between two angles. It writes through a RotationModifier once
 * Do2_Awake has created one, and directly to the transform before that. At each fade start it
 * swaps the current angle for an equivalent one near the target, which sets the sweep direction
 * or, with a forbidden angle set, avoids that angle. While fading it reports itself as modifying
 * the transform.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
	[DisallowMultipleComponent]
    public class AngleFade : AbstractFloatFade, IRotationModifier, ITransformModifier
    {
		[SerializeField]
		private float minValue;

		[SerializeField]
		private float maxValue = 90f;

		/// <summary>
		/// When set, fades never sweep through forbiddenAngle, even if that makes them go the long
		/// way round.
		/// </summary>
		[SerializeField]
		private bool hasForbiddenAngle;

		[SerializeField]
		[HideIfBool(HideType.Disable, "hasForbiddenAngle", false)]
		private float forbiddenAngle = 180f;

		[SerializeField]
		[Tooltip("If true, the object will be moved using its transform, even if it has a RigidBody component.")]
		private bool ignoreRigidBody = false;

		private RotationModifier rotationModifier;

		public override float MinValue
		{
		    get{ return this.minValue;}
		    set{ this.minValue = value;}
		}

		public override float MaxValue
		{
		    get{ return this.maxValue;}
		    set{ this.maxValue = value;}
		}
		
	    /// <summary>
	    /// The getter always reads the transform, whereas the setter goes through the modifier when
	    /// one exists.
	    /// </summary>
	    public override float CurrentValue
	    {
	        get{ return this.transform.GetLocalAngle(); }
	        set{
				if(this.rotationModifier != null)
				{
	        		this.rotationModifier.Set(value, false);
				}
				else
				{
	        		this.transform.SetLocalAngle(value);
				}
				}
	    }


		#region IRotationModifier Interface

		public bool IgnoreRigidBody
		{ get{ return this.ignoreRigidBody;} }

		#endregion
		#region ITransformModifier Interface
		
		/// <summary>
		/// True only while a fade is running.
		/// </summary>
		public bool ModifyingTransform
		{ get{ return this.IsFading();} }

		#endregion

		protected override sealed void Do2_Awake()
		{
			this.rotationModifier = new RotationModifier(this);
		}

		/// <summary>
		/// Unity calls this when the parent changes; the modifier is then told to refresh its
		/// hierarchy.
		/// </summary>
		protected void OnTransformParentChanged ()
		{
			this.rotationModifier.UpdateHierarchy();
		}

		public override sealed float CurrentValueBeforeFadeTo(float targetValue)
		{
			// The lerp runs from this value to targetValue, so its distance from the target sets
			// the sweep direction.
			float equivalentCurrentValue = this.CurrentValue.EquivalentAngleCloseTo(targetValue);
			if(this.hasForbiddenAngle)
			{
				float equivalentForbiddenAngle = forbiddenAngle.EquivalentAngleCloseTo(targetValue);
				// Example: target 0, current equivalent 90, and a forbidden equivalent of 45 lying
				// between them. Since 90 is not below 0, the start becomes -270 and the sweep runs
				// up from -270 to 0, missing 45.
				if(equivalentForbiddenAngle.IsBetween(equivalentCurrentValue, targetValue))
				{
					if(equivalentCurrentValue < targetValue)
					{
						equivalentCurrentValue += 360f;
					}
					else
					{
						equivalentCurrentValue -= 360f;
					}
				}
			}
			return equivalentCurrentValue;
		}

		#region ITransformModifier Interface

		/// <summary>
		/// These explicit interface members forward to the Component members of the same name.
		/// </summary>
		Transform ITransformModifier.transform
		{ get{ return this.transform;} }

		T ITransformModifier.GetComponent<T>()
		{ return this.GetComponent<T>();}

		T[] ITransformModifier.GetComponentsInParent<T>()
		{ return this.GetComponentsInParent<T>();}
		
		#endregion
    }
}
