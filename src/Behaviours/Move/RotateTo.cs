/*
 * Turns the object's local z angle toward a target angle, accelerating up to a speed cap that
 * tapers inside SlowDistance, then snaps to the target, deactivates and raises RotationComplete.
 * The current angle is kept in realAngle instead of being read from the transform each frame, so
 * angles are compared linearly without wrapping: going from 350 to 10, the object turns 340
 * degrees backward. NormalizeAngle and UpdateAngleFromTransform adjust that stored value.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Move
{
	public class RotateTo : StandardBehaviourModule, IRotationModifier
	{
		[SerializeField]
		[Tooltip( "If the distance (in degrees) between the current angle and the target angle is less than SlowDistance, rotation will start to slow." )]
		private float slowDistance = 30F;

		[SerializeField]
		[Tooltip( "The min speed (in degrees/second) of the rotation when it's slowing down near to the target (doesn't affect start speed)." )]
		private float minSpeed = 2F;

		[SerializeField]
		[Tooltip( "The max speed (in degrees/second) of the rotation." )]
		private float maxSpeed = 180F;

		[SerializeField]
		[Tooltip( "The acceleration (in degrees/second/second) of the rotation. If 0, maxSpeed is reached instantly." )]
		private float acceleration = 180F;

		[SerializeField]
		[Tooltip( "If true, the object will be moved using its transform, even if it has a RigidBody component." )]
		private bool ignoreRigidBody;

		private float speed;
		/// <summary>
		/// Target angle, in the same unwrapped degrees as realAngle.
		/// </summary>
		private float angleToGo;
		/// <summary>
		/// Angle the module tracks for the object; it is read from the transform in Awake and
		/// updated on every write.
		/// </summary>
		private float realAngle;

		private RotationModifier rotationModifier;

		public event GameEngineAction RotationComplete;

		public float Angle
		{
			get
			{
				return this.realAngle;
			}
			// Keeps realAngle and the transform in step; before Awake creates the modifier, the
			// transform is written directly.
			set
			{
				this.realAngle = value;

				if ( this.rotationModifier != null )
				{
					this.rotationModifier.Set( value, false );
				}
				else
				{
					this.transform.SetLocalAngle( value );
				}
			}
		}

		public bool IgnoreRigidBody
		{
			get
			{
				return this.ignoreRigidBody;
			}
		}

		public bool ModifyingTransform
		{
			get
			{
				return this.Active;
			}
		}

		public float SlowDistance
		{
			get
			{
				return this.slowDistance;
			}
			set
			{
				this.slowDistance = Mathf.Max( 0, value );
			}
		}

		public float MinSpeed
		{
			get
			{
				return this.minSpeed;
			}
			set
			{
				this.minSpeed = Mathf.Max( 0.1F, value );
			}
		}

		public float MaxSpeed
		{
			get
			{
				return this.maxSpeed;
			}
			set
			{
				this.maxSpeed = Mathf.Max( 0.1F, value );
			}
		}

		public float Acceleration
		{
			get
			{
				return this.acceleration;
			}
			set
			{
				this.acceleration = Mathf.Max( 0, value );
			}
		}

		private void OnRotationComplete()
		{
			if ( this.RotationComplete != null )
			{
				this.RotationComplete();
			}
		}

		protected override bool StartsActive()
		{
			return false;
		}

		private void OnValidate()
		{
			this.SlowDistance = this.slowDistance;
			this.MinSpeed = this.minSpeed;
			this.MaxSpeed = this.maxSpeed;
			this.Acceleration = this.acceleration;
		}

		protected sealed override void Do1_Awake()
		{
			// The angle is read before the modifier exists, so the first update starts from the
			// transform's actual rotation.
			this.UpdateAngleFromTransform();
			this.rotationModifier = new RotationModifier( this );
		}

		protected void OnTransformParentChanged()
		{
			this.rotationModifier.UpdateHierarchy();
		}

		protected sealed override void StandardUpdate()
		{
			float toRotate = this.angleToGo - this.Angle;
			float abs = Mathf.Abs( toRotate );

			// Inside SlowDistance the speed cap falls linearly from MaxSpeed toward MinSpeed.
			// Example: slow 30, min 2, max 180, 15 deg left gives 2 + 178 * 0.5 = 91 deg/s. A
			// SlowDistance of 0 never reaches the division.
			float newMaxSpeed = abs >= this.SlowDistance ? this.MaxSpeed : this.MinSpeed + ( this.MaxSpeed - this.MinSpeed ) * abs / this.SlowDistance;

			if ( this.Acceleration == 0 )
			{
				this.speed = newMaxSpeed;
			}
			else
			{
				this.speed += this.Acceleration * Time.deltaTime;
				if ( this.speed > newMaxSpeed )
				{
					this.speed = newMaxSpeed;
				}
			}

			float rotationAmount = this.speed * Time.deltaTime;

			bool rotationCompleted = false;
			float newAngle;

			// A step that would reach or pass the target lands exactly on it, so the angle never
			// overshoots and swings back.
			if ( rotationAmount >= abs )
			{
				rotationCompleted = true;
				newAngle = this.angleToGo;
			}
			else
			{
				newAngle = this.Angle + rotationAmount * Mathf.Sign( toRotate );
			}

			this.Angle = newAngle;

			if ( rotationCompleted )
			{
				this.StopRotate();
			}
		}

		/// <summary>
		/// Calling this while already rotating only retargets and keeps the current speed.
		/// </summary>
		public void RotateToward( float angle )
		{
			this.angleToGo = angle;
			this.Active = true;
		}

		/// <summary>
		/// Acts only when active, so the event is raised once per rotation; zeroing speed makes the
		/// next rotation accelerate from rest.
		/// </summary>
		public void StopRotate()
		{
			if ( this.Active )
			{
				this.speed = 0;
				this.Active = false;
				this.OnRotationComplete();
			}
		}

		public void NormalizeAngle()
		{
			// Rewrites only the stored angle, not the transform.
			this.realAngle = this.realAngle.NormalizedAngle();
		}

		public void UpdateAngleFromTransform()
		{
			// Unity reports localEulerAngles.z in the range 0 to 360, so this also drops any turns
			// accumulated in realAngle.
			this.realAngle = this.transform.localEulerAngles.z;
		}
	}
}
