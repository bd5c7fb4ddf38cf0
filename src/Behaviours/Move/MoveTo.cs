/*
 * Moves the object toward a fixed point or keeps it following another object, in world or local
 * coordinates, accelerating up to a speed cap that tapers near the target. MoveToward and Follow
 * set the target and the Mode property, and Mode drives Active and Moving. Moving resets speed and
 * raises StartMoving or StopMoving. Each StandardUpdate calls DoMoveTo, which reads Position,
 * steps toward Target and writes Position back through the PositionModifier created in Awake. In
 * Move mode arrival ends the mode, while in Follow mode arrival only stops movement, which resumes
 * once the target is farther than StartDistance.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Move
{
	[DisallowMultipleComponent]
	public class MoveTo : StandardBehaviourModule, IPositionModifier
	{
		[SerializeField]
		[Tooltip( "If true, the object will move using absolute coordinates, else it will move in its local space." )]
		private bool absoluteCoordinates = true;

		[SerializeField]
		[Tooltip( "If true, the object will be moved using its transform, even if it has a RigidBody component." )]
		private bool ignoreRigidBody;

		[SerializeField]
		[Tooltip( "If not 0, the object will stop moving when it's distance (in units) to the target position is less than StopDistance." )]
		private float stopDistance;

		[SerializeField]
		[Tooltip( "Only used in Follow mode. The object will start moving only if it's distance (in units) to the target is greater than StopDistance + StopStartMargin." )]
		private float stopStartMargin;

		[SerializeField]
		[Tooltip( "If the distance (in units) between the current position and the target position is less than SlowDistance, movement will start to slow." )]
		private float slowDistance = 2F;

		[SerializeField]
		[Tooltip( "The min speed (in units/second) of the movement when it's slowing down near to the target (doesn't affect start speed)." )]
		private float minSpeed = 0.75F;

		[SerializeField]
		[Tooltip( "The max speed (in units/second) of the movement." )]
		private float maxSpeed = 25F;

		[SerializeField]
		[Tooltip( "The acceleration (in units/second/second) of the movement. If 0, maxSpeed is reached instantly." )]
		private float acceleration = 25F;

		[SerializeField]
		[Tooltip( "The initial speed (in units/second) of the movement. Should be 0, in most cases." )]
		private float startSpeed;

		private MoveMode mode;
		private bool moving;
		/// <summary>
		/// Current speed in units per second: set to StartSpeed when movement starts, zeroed when
		/// it stops, and raised by acceleration in DoMoveTo.
		/// </summary>
		private float speed;

		PositionModifier positionModifier;

		/// <summary>
		/// Target of Move mode, held in the same space as Position, which is world space when
		/// AbsoluteCoordinates is set and local space otherwise.
		/// </summary>
		private Vector2 positionToGo;
		/// <summary>
		/// Target of Follow mode; its position is read again on every Target call, so the follower
		/// tracks it as it moves.
		/// </summary>
		private GameObject objectToFollow;

		public event GameEngineAction StartMoving;
		public event GameEngineAction StopMoving;

		public MoveMode Mode
		{
			get
			{
				return this.mode;
			}
			// Acts only on a change, so calling MoveToward again while already in Move mode just
			// retargets and keeps the current speed without raising StartMoving. Entering Follow
			// starts movement only if the target is already beyond StartDistance; otherwise
			// StandardUpdate waits for it to move away.
			private set
			{
				if ( this.mode != value )
				{
					this.mode = value;
					if ( value == MoveMode.None )
					{
						this.Active = false;
						this.Moving = false;
					}
					else
					{
						this.Active = true;
						if ( value == MoveMode.Move || this.DistanceFromTarget() > this.StartDistance )
						{
							this.Moving = true;
						}
					}
				}
			}
		}

		public bool Moving
		{
			get
			{
				return this.moving;
			}
			// Acts only on a change. Starting resets speed to StartSpeed, so each movement
			// accelerates from there, and stopping zeroes it. The events are raised after the
			// field changes, so handlers see the new value.
			private set
			{
				if ( this.moving != value )
				{
					this.moving = value;
					if ( value )
					{
						this.speed = this.StartSpeed;
						this.OnStartMoving();
					}
					else
					{
						this.speed = 0;
						this.OnStopMoving();
					}
				}
			}
		}

		public bool AbsoluteCoordinates
		{
			get
			{
				return this.absoluteCoordinates;
			}
			private set
			{
				this.absoluteCoordinates = value;
			}
		}

		public bool IgnoreRigidBody
		{
			get
			{
				return this.ignoreRigidBody;
			}
			private set
			{
				this.ignoreRigidBody = value;
			}
		}

		public bool ModifyingTransform
		{
			get
			{
				return this.Moving;
			}
		}

		public Vector2 Position
		{
			get
			{
				return this.AbsoluteCoordinates ? ( Vector2 ) this.transform.position : ( Vector2 ) this.transform.localPosition;
			}
			// Before Awake creates the PositionModifier the transform is written directly; after
			// that, every write goes through the modifier together with the coordinate flag.
			set
			{
				if ( this.positionModifier != null )
				{
					this.positionModifier.Set( value, this.AbsoluteCoordinates );
				}
				else
				{
					if ( this.AbsoluteCoordinates )
					{
						this.transform.SetGlobalPosition2D( value );
					}
					else
					{
						this.transform.SetLocalPosition2D( value );
					}
				}
			}
		}

		public float StopDistance
		{
			get
			{
				return this.stopDistance;
			}
			set
			{
				this.stopDistance = Mathf.Max( 0, value );
			}
		}

		public float StopStartMargin
		{
			get
			{
				return this.stopStartMargin;
			}
			set
			{
				this.stopStartMargin = Mathf.Max( 0, value );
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
			// MinSpeed and MaxSpeed are kept at 0.1 or more, while the distances, acceleration and
			// start speed are kept at 0 or more.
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

		public float StartSpeed
		{
			get
			{
				return this.startSpeed;
			}
			set
			{
				this.startSpeed = Mathf.Max( 0, value );
			}
		}


		/// <summary>
		/// A follower must be farther than this before it starts moving again, which leaves a dead
		/// band between stopping and restarting. Example: StopDistance 1 and margin 0.5 stop it
		/// within 1 unit and restart it only beyond 1.5.
		/// </summary>
		public float StartDistance
		{
			get
			{
				return this.stopDistance + this.stopStartMargin;
			}
		}

		private void OnStartMoving()
		{
			if ( this.StartMoving != null )
			{
				this.StartMoving();
			}
		}

		private void OnStopMoving()
		{
			if ( this.StopMoving != null )
			{
				this.StopMoving();
			}
		}

		/// <summary>
		/// Stays inactive until MoveToward or Follow sets a mode.
		/// </summary>
		protected override bool StartsActive()
		{
			return false;
		}

		/// <summary>
		/// Sends inspector edits through the setters so the same clamps apply to serialized values.
		/// </summary>
		private void OnValidate()
		{
			this.StopDistance = this.stopDistance;
			this.StopStartMargin = this.stopStartMargin;
			this.SlowDistance = this.slowDistance;
			this.MinSpeed = this.minSpeed;
			this.MaxSpeed = this.maxSpeed;
			this.Acceleration = this.acceleration;
			this.StartSpeed = this.startSpeed;
		}

		protected sealed override void Do1_Awake()
		{
			this.positionModifier = new PositionModifier( this );
		}

		/// <summary>
		/// Relies on Awake having already created the modifier.
		/// </summary>
		protected void OnTransformParentChanged()
		{
			this.positionModifier.UpdateHierarchy();
		}

		protected sealed override void StandardUpdate()
		{
			if ( this.Mode == MoveMode.Move )
			{
				if ( this.DoMoveTo() )
				{
					this.Mode = MoveMode.None;
				}
			}
			else if ( this.Mode == MoveMode.Follow )
			{
				// Arriving only clears Moving here; the mode and Active stay set, so later frames
				// keep checking the distance to restart.
				if ( this.Moving )
				{
					if ( this.DoMoveTo() )
					{
						this.Moving = false;
					}
				}
				else if ( this.DistanceFromTarget() > this.StartDistance )
				{
					this.Moving = true;
				}
			}
		}

		/// <summary>
		/// Advances one frame toward Target and returns true when the object is within
		/// StopDistance, either already or after this step.
		/// </summary>
		private bool DoMoveTo()
		{
			Vector2 myPos = this.Position;
			Vector2 targetPos = this.Target();
			float distance = Vector2.Distance( myPos, targetPos );

			if ( distance > this.StopDistance )
			{
				float toTravel = distance - this.StopDistance;
				Vector2 direction = ( targetPos - myPos ).normalized;

				// Beyond SlowDistance the cap is MaxSpeed; inside it the cap falls linearly toward
				// MinSpeed at StopDistance. Example with the defaults (stop 0, slow 2, min 0.75,
				// max 25) and 1 unit left: 0.75 + 24.25 * 1 / 2 = 12.875 units/s.
				float newMaxSpeed = distance > this.SlowDistance ? this.MaxSpeed : this.MinSpeed + ( this.MaxSpeed - this.MinSpeed ) * ( distance - this.StopDistance ) / ( this.SlowDistance - this.StopDistance );

				if ( this.Acceleration == 0 )
				{
					this.speed = newMaxSpeed;
				}
				else
				{
					// Speed grows by Acceleration per second and is clamped to the cap, so
					// crossing into the slow zone lowers speed at once rather than braking over
					// time.
					this.speed += this.Acceleration * Time.deltaTime;
					if ( this.speed > newMaxSpeed )
					{
						this.speed = newMaxSpeed;
					}
				}

				float travelDistance = this.speed * Time.deltaTime;

				bool movementComplete = false;
				Vector2 newPos;

				// A step that would reach or pass the stop point lands exactly on it: on the
				// target itself when StopDistance is 0, otherwise StopDistance short of it along
				// the direction. Example: 3 units away with StopDistance 1, it moves 2 units.
				if ( travelDistance >= toTravel )
				{
					movementComplete = true;
					if ( this.StopDistance == 0 )
					{
						newPos = targetPos;
					}
					else
					{
						newPos = myPos + direction * toTravel;
					}
				}
				else
				{
					newPos = myPos + direction * travelDistance;
				}

				this.Position = newPos;

				return movementComplete;
			}

			return true;
		}

		/// <summary>
		/// In absolute mode world positions are used unchanged; in local mode a world position is
		/// converted through the transform's AbsoluteToRelativePos so it can be compared with
		/// localPosition.
		/// </summary>
		private Vector2 AbsoluteToRelativePos( Vector2 position )
		{
			return this.AbsoluteCoordinates ? position : this.transform.AbsoluteToRelativePos( position );
		}

		private Vector2 Target()
		{
			// Follow reads the followed object's world position on each call, so a moving target
			// is tracked.
			return this.Mode == MoveMode.Follow ? this.AbsoluteToRelativePos( this.objectToFollow.transform.position ) : this.positionToGo;
		}

		private float DistanceFromTarget()
		{
			return Vector2.Distance( this.Position, this.Target() );
		}

		public void MoveToward( Vector2 position )
		{
			this.positionToGo = position;
			this.Mode = MoveMode.Move;
		}

		public void MoveToward( float x, float y )
		{
			this.MoveToward( new Vector2( x, y ) );
		}

		/// <summary>
		/// Takes a one-off snapshot of the object's position; unlike Follow, later motion of the
		/// object is not tracked.
		/// </summary>
		public void MoveToward( GameObject obj )
		{
			this.MoveToward( this.AbsoluteToRelativePos( obj.transform.position ) );
		}

		public void MoveToward( Component component )
		{
			this.MoveToward( this.AbsoluteToRelativePos( component.transform.position ) );
		}

		public void Follow( GameObject obj )
		{
			// A null object is ignored and the current mode is kept.
			if ( obj != null )
			{
				this.objectToFollow = obj;
				this.Mode = MoveMode.Follow;
			}
		}

		public void Follow( Component component )
		{
			if ( component != null )
			{
				this.Follow( component.gameObject );
			}
		}

		/// <summary>
		/// Clearing the mode deactivates the module and raises StopMoving if it was moving.
		/// </summary>
		public void StopMove()
		{
			this.Mode = MoveMode.None;
		}

		public bool IsMoving()
		{
			return this.Moving;
		}

		/// <summary>
		/// Carries six tuning values; StartSpeed and the coordinate flags are not part of the
		/// snapshot.
		/// </summary>
		public MoveToSettings GetSettings()
		{
			return new MoveToSettings(
				this.StopDistance,
				this.StopStartMargin,
				this.SlowDistance,
				this.MinSpeed,
				this.MaxSpeed,
				this.Acceleration
			);
		}

		/// <summary>
		/// The values go through the clamping setters, so out-of-range settings are raised to their
		/// minimums.
		/// </summary>
		public void LoadSettings( MoveToSettings settings )
		{
			this.StopDistance = settings.stopDistance;
			this.StopStartMargin = settings.stopStartMargin;
			this.SlowDistance = settings.slowDistance;
			this.MinSpeed = settings.minSpeed;
			this.MaxSpeed = settings.maxSpeed;
			this.Acceleration = settings.acceleration;
		}
	}

	/// <summary>
	/// Plain holder of MoveTo tuning values, used with GetSettings and LoadSettings.
	/// </summary>
	public class MoveToSettings
	{
		public float stopDistance, stopStartMargin, slowDistance, minSpeed, maxSpeed, acceleration;

		public MoveToSettings( float stopDistance, float stopStartMargin, float slowDistance, float minSpeed, float maxSpeed, float acceleration )
		{
			this.stopDistance = stopDistance;
			this.stopStartMargin = stopStartMargin;
			this.slowDistance = slowDistance;
			this.minSpeed = minSpeed;
			this.maxSpeed = maxSpeed;
			this.acceleration = acceleration;
		}

		public MoveToSettings( MoveToSettings model ) : this( model.stopDistance, model.stopStartMargin, model.slowDistance, model.minSpeed, model.maxSpeed, model.acceleration )
		{
		}

		/// <summary>
		/// Returns a separate instance; all fields are floats, so nothing is shared with the
		/// source.
		/// </summary>
		public MoveToSettings GetCopy()
		{
			return new MoveToSettings( this );
		}
	}
}
