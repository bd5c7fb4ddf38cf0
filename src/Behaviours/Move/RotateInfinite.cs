/*
 * Spins the object about its local z angle with no target, accelerating up to MaxSpeed and easing
 * down over SlowTime when stopped or when the direction is inverted. A RotationState value drives
 * each update. In Rotating the speed accelerates, while in Slowing and ChangingDirection it falls
 * from the speed captured on leaving Rotating toward zero, timed by slowTimer. When the slowdown
 * ends, ChangingDirection flips the direction and rotates again, while Slowing goes Idle,
 * deactivates the module and raises RotationComplete.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Timers;
using UnityEngine;

namespace Priravia.Behaviours.Move
{
	public class RotateInfinite : StandardBehaviourModule, IRotationModifier
	{
		[SerializeField]
		[Tooltip( "The max speed (in degrees/second) of the rotation." )]
		private float maxSpeed = 90F;

		[SerializeField]
		[Tooltip( "The acceleration (in degrees/second/second) of the rotation. If 0, maxSpeed is reached instantly." )]
		private float acceleration = 90F;

		[SerializeField]
		[Tooltip( "The time (in seconds) the rotation will take to slow before stoping completely." )]
		private float slowTime = 1F;

		[SerializeField]
		[Tooltip( "If true the rotation is active by default, if false it must be activated later by another script." )]
		private bool startsActive;

		[SerializeField]
		[Tooltip( "If true the object will rotate counterclockwise, if false it will rotate clockwise." )]
		private bool invertDirection;

		[SerializeField]
		[Tooltip( "If true, the object will be moved using its transform, even if it has a RigidBody component." )]
		private bool ignoreRigidBody;

		private RotationState state;
		private float speed;
		private float realAngle;
		/// <summary>
		/// Speed at the moment rotation stopped; the slowdown interpolates from this value.
		/// </summary>
		private float slowMaxSpeed;
		private Timer slowTimer;

		private RotationModifier rotationModifier;

		public event GameEngineAction RotationComplete;

		public float Angle
		{
			get
			{
				return this.transform.GetLocalAngle();
			}
			private set
			{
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

		public RotationState State
		{
			get
			{
				return this.state;
			}
			// Leaving Rotating captures the current speed and restarts the slow timer. Changes
			// among the other states keep both, so inverting during a slowdown lets it finish on
			// its original schedule. Active is set for every state other than Idle.
			private set
			{
				if ( this.state != value )
				{
					if ( this.state == RotationState.Rotating )
					{
						this.slowMaxSpeed = this.speed;
						this.slowTimer.Start();
					}
					this.state = value;
					this.Active = this.state != RotationState.Idle;
				}
			}
		}

		public bool InvertDirection
		{
			get
			{
				return this.invertDirection;
			}
			set
			{
				if ( this.invertDirection != value )
				{
					// A change made while spinning or slowing is deferred: the state becomes
					// ChangingDirection, and the update flips the flag once the slowdown ends.
					// From Idle the flag changes at once.
					if ( this.State == RotationState.Rotating || this.State == RotationState.Slowing )
					{
						this.State = RotationState.ChangingDirection;
					}
					else
					{
						// A second request while already changing direction cancels the change.
						// Rotation resumes at once, and the flag keeps its value since the
						// pending change never flipped it.
						if ( this.State == RotationState.ChangingDirection )
						{
							this.State = RotationState.Rotating;
							return;
						}
						this.invertDirection = value;
					}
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

		public float SlowTime
		{
			get
			{
				return this.slowTime;
			}
			set
			{
				this.slowTime = Mathf.Max( 0, value );
			}
		}

		private void OnRotationComplete()
		{
			if ( this.RotationComplete != null )
			{
				this.RotationComplete();
			}
		}

		protected sealed override bool StartsActive()
		{
			return this.startsActive;
		}

		private void OnValidate()
		{
			this.MaxSpeed = this.maxSpeed;
			this.Acceleration = this.acceleration;
			this.SlowTime = this.slowTime;
		}

		/// <summary>
		/// The timer is created before any state change that could start it. If the module is
		/// active at this point, the state moves to Rotating so the first update spins.
		/// </summary>
		protected sealed override void Do1_Awake()
		{
			this.slowTimer = this.CreateTimer( 1F );

			if ( this.Active )
			{
				this.State = RotationState.Rotating;
			}

			this.rotationModifier = new RotationModifier( this );
		}

		protected void OnTransformParentChanged()
		{
			this.rotationModifier.UpdateHierarchy();
		}

		protected sealed override void StandardUpdate()
		{
			if ( this.State == RotationState.Rotating )
			{
				if ( this.Acceleration == 0 )
				{
					this.speed = this.MaxSpeed;
				}
				else
				{
					this.speed += this.Acceleration * Time.deltaTime;
					if ( this.speed > this.MaxSpeed )
					{
						this.speed = this.MaxSpeed;
					}
				}
			}
			else
			{
				// With SlowTime 0 this check passes on the first frame, so the division below is
				// never reached.
				if ( this.slowTimer.TimeSinceStarted >= this.SlowTime )
				{
					if ( this.State == RotationState.ChangingDirection )
					{
						this.State = RotationState.Rotating;
						this.invertDirection = !this.invertDirection;
					}
					else
					{
						this.State = RotationState.Idle;
						this.OnRotationComplete();
					}
					// Speed restarts from zero, and no rotation is applied on this frame.
					this.speed = 0;

					return;
				}
				// Example: speed 90 when stopped and SlowTime 1 gives 67.5 deg/s after 0.25 s.
				this.speed = Mathf.Lerp( this.slowMaxSpeed, 0, this.slowTimer.TimeSinceStarted / this.SlowTime );
			}

			// When InvertDirection is true the angle increases; when it is false the angle
			// decreases.
			this.Angle += this.speed * Time.deltaTime * ( this.InvertDirection ? 1 : -1 );
		}

		/// <summary>
		/// From Slowing or ChangingDirection this resumes rotating at once, accelerating from the
		/// current speed rather than from zero.
		/// </summary>
		public void StartRotate()
		{
			this.State = RotationState.Rotating;
		}

		/// <summary>
		/// Ignored when idle or already slowing. From ChangingDirection it cancels the pending
		/// flip, and the slowdown continues on its current timer.
		/// </summary>
		public void StopRotate()
		{
			if ( this.State != RotationState.Idle && this.State != RotationState.Slowing )
			{
				this.State = RotationState.Slowing;
			}
		}

		public void InvertRotation()
		{
			this.InvertDirection = !this.InvertDirection;
		}
	}
}
