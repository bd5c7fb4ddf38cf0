/*
 * Charging boar enemy that works out its own velocity each FixedUpdate from gravity, a ground
 * raycast, acceleration while charging and a vision raycast while idle. A charge runs in three
 * steps. The vision ray or Charge() clears idle and fires PreparingCharge. The animator entering
 * the charge state then sets charging. A wall hit at body height while grounded stops the charge,
 * flips the boar and fires Collision, and the idle state later sets idle again. ResetMonster
 * restores the flags and the initial facing.
 */
using static Priravia.Engine.Platforms.Achievement;
using Priravia.Engine.Tools;
using Priravia.StateMachines;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// Charging enemy that charges when it sees the player.
    /// </summary>
    public class Boar : MonsterEnemy
    {
        /// <summary>
        /// Each of these values is divided by 40, so for example MAX_MOVE_SPEED is 20.625 and
        /// MIN_MOVE_SPEED is 2 units per second.
        /// </summary>
        private const float GRAVITY_FORCE = 3750f / 40.0f;
        private const float MAX_FALL_SPEED = 2500f / 40.0f;
        private const float MOVE_STRENGTH = 3750f / 40.0f;
        private const float MAX_MOVE_SPEED = 825f / 40.0f;
        private const float SPEED_LOSS_WHEN_FALLING = 40.0f;
        private const float MIN_MOVE_SPEED = 80f / 40.0f;
        private const float TURN_TIMER = 1.0f;
        private const float GROUND_CHECK_RAY_LENGHT = 0.1f;
        private const float FALL_COLLISION_MARGIN = 0.1f;
        private const float HIGHT_MARGIN = -0.01f;

        private Rigidbody2D rigidBody;

        private bool idle = true;
        private bool charging;
        private bool onGround;
        private bool collisionWhileFalling;
        private int taunts;
        private bool initFlipX;

        /// <summary>
        /// Only x is ever set, to 1 or -1, so the vision ray always runs horizontally along the
        /// facing.
        /// </summary>
        private Vector2 direction = default(Vector2);
        private Vector2 velocity = default(Vector2);

        protected sealed override string AllSounds
        {
            get { return "Sfx/Enemies/Boar"; }
        }

        private bool FlipX
        {
            get { return SpriteRenderer.flipX; }
            set
            {
                // Direction changes only on a real flip, which keeps direction.x matched to the
                // sprite's facing.
                if (SpriteRenderer.flipX != value) {
                    SpriteRenderer.flipX = value;
                    UpdateDirection();
                }
            }
        }

        private void UpdateDirection()
        {
            direction.x = FlipX ? -1 : 1;
        }

        protected sealed override void Do2_Awake()
        {
            rigidBody = GetComponent<Rigidbody2D>();
            // Stores the facing set in the scene so that ResetMonster can restore it.
            initFlipX = FlipX;
            UpdateDirection();
        }

        protected sealed override void Do2_OnEnable()
        {
            SpriteAnimator.GetBehaviour<BoarStateIdle>().StateEnter += OnIdleAnimationStart;
            SpriteAnimator.GetBehaviour<BoarStateCharge>().StateEnter += OnChargeAnimationStart;
        }

        protected sealed override void ResetMonster()
        {
            idle = true;
            charging = false;
            onGround = false;
            collisionWhileFalling = false;
            velocity = Vector2.zero;
            FlipX = initFlipX;
        }

        protected sealed override void Do2_FixedUpdate()
        {
            // Starts from the physics velocity, so collisions since the last step are kept, then
            // adds gravity capped at a fall speed of 62.5.
            velocity = rigidBody.velocity;
            velocity.y -= GRAVITY_FORCE * Time.deltaTime;

            if (velocity.y < -MAX_FALL_SPEED)
                velocity.y = -MAX_FALL_SPEED;

            // A 0.1 long ray cast down from just under the bottom edge against platform layers
            // decides whether the boar is grounded.
            onGround = Physics2D.Raycast(transform.BottomPos(HIGHT_MARGIN, true), Vector2.down, GROUND_CHECK_RAY_LENGHT, LayerMasks.Platforms) != false;

            if (charging) {
                if (onGround) {
                    // On the ground the boar accelerates at 93.75 per second squared along its
                    // facing, capped at 20.625.
                    velocity.x += MOVE_STRENGTH * Time.deltaTime * direction.x;

                    if (Mathf.Abs(velocity.x) > MAX_MOVE_SPEED)
                        velocity.x = MAX_MOVE_SPEED * direction.x;
                } else if (!collisionWhileFalling) {
                    // In the air the speed drains by 40 per second, never reversing or dropping
                    // below 2; at 50 steps a second that is 0.8 per step. After an airborne wall
                    // hit this drift is skipped, so the wall is not pushed again.
                    velocity.x -= SPEED_LOSS_WHEN_FALLING * Time.deltaTime * direction.x;

                    if (velocity.x * direction.x < 0 || Mathf.Abs(velocity.x) < MIN_MOVE_SPEED)
                        velocity.x = MIN_MOVE_SPEED * direction.x;
                }
            } else {
                // When not charging, horizontal motion stops, and only an idle, grounded boar
                // looks for the player.
                velocity.x = 0;

                if (idle && onGround) {
                    // The ray has no length limit, and the first collider it meets on the vision
                    // layers must be the player, so walls in between block sight.
                    Collider2D hitTarget = Physics2D.Raycast(transform.position, direction, float.PositiveInfinity, LayerMasks.BoarVision).collider;

                    if (hitTarget != null && hitTarget.CompareTag("PlayerCollider")) {
                        Do1_Charge();
                        // Each sighting that starts a charge increments taunts, and ResetMonster
                        // never resets it. The achievement unlocks when the count reaches exactly
                        // 5.
                        taunts++;

                        if (taunts == 5)
                            FacadeRenovation.Unlock();
                    }
                }
            }

            rigidBody.velocity = velocity;
        }

        public void Charge()
        {
            // The public entry point requires the boar to be alive, idle and grounded; the vision
            // path in FixedUpdate does not check Alive.
            if (Alive && idle && onGround)
                Do1_Charge();
        }

        private void Do1_Charge()
        {
            // Clearing idle at once stops the vision check from triggering again on every step
            // before the charge animation begins.
            idle = false;
            SpriteAnimator.SetTrigger("PreparingCharge");
            Fabric.EventManager.Instance.PostEvent("Sfx/Enemies/Boar/Idle", Fabric.EventAction.StopSound, gameObject);
            Fabric.EventManager.Instance.PostEvent("Sfx/Enemies/Boar/PreparingCharge", gameObject);
        }

        protected sealed override void Do2_OnRunningUpdate()
        {
            // On resume the stored velocity is restored. On pause it is stored and the body is
            // stopped, so pausing keeps the boar's momentum.
            if (Running)
                rigidBody.velocity = velocity;
            else {
                velocity = rigidBody.velocity;
                rigidBody.velocity = Vector2.zero;
            }
        }

        protected sealed override void Do1_Die()
        {
            if (IsAttackElement)
                rigidBody.velocity = Vector2.zero;
        }

        protected void OnCollisionEnter2D(Collision2D collision)
        {
            if (charging) {
                // A wall that is not breakable counts only when the average contact height lies
                // between the boar's bottom and top, so floor and ceiling contacts are ignored.
                if (collision.gameObject.tag.MatchTags("Platform !Breakable")) {
                    float collisionY = collision.AverageY();

                    if (collisionY > transform.Bottom(HIGHT_MARGIN) && collisionY < transform.Top(HIGHT_MARGIN)) {
                        if (onGround) {
                            // A grounded hit ends the charge, turns the boar around, stops the
                            // charge sound and plays the collision animation and sound; attack
                            // elements also die here.
                            charging = false;
                            collisionWhileFalling = false;
                            FlipX = !FlipX;
                            SpriteAnimator.SetTrigger("Collision");
                            Fabric.EventManager.Instance.PostEvent("Sfx/Enemies/Boar/Charge", Fabric.EventAction.StopSound, gameObject);

                            if (IsAttackElement) {
                                this.PlaySound("Sfx/Boss4b/MonsterHitWall");
                                Die();
                            }

                            Fabric.EventManager.Instance.PostEvent("Sfx/Enemies/Boar/Collision", gameObject);
                        } else {
                            // An airborne hit zeroes horizontal speed and moves the boar 0.1 back
                            // from the wall. The flag stays set until a grounded wall hit clears
                            // it.
                            collisionWhileFalling = true;
                            velocity.x = 0;
                            rigidBody.velocity = velocity;
                            transform.SetGlobalPosition2D(transform.position.x - FALL_COLLISION_MARGIN * direction.x, transform.position.y);
                        }
                    }
                }
                else if (collision.gameObject.tag.MatchTags("Breakable Platform"))
                    rigidBody.velocity = velocity;
            } else if(IsAttackElement && collision.gameObject.tag.MatchTags("Platform") && collision.AverageY() < transform.Bottom(HIGHT_MARGIN))
                this.PlaySound("Sfx/Boss4b/MonsterHitWall");
        }

        private void OnIdleAnimationStart()
        {
            idle = true;
            Fabric.EventManager.Instance.PostEvent("Sfx/Enemies/Boar/Idle", gameObject);
        }

        private void OnChargeAnimationStart()
        {
            charging = true;
            Fabric.EventManager.Instance.PostEvent("Sfx/Enemies/Boar/Charge", gameObject);
        }

        public bool IsOnGround()
        {
            return onGround;
        }

        public bool IsCharging()
        {
            // Returns !idle, so it is also true while the boar prepares to charge, before charging
            // is set.
            return !idle;
        }
    }
}
