/*
 * Base for monster enemies that die on contact with plantorch light, enemy lasers or a player
 * carrying light, and that react to platforms through a short cooldown timer. Subclasses add
 * setup, death and wall behaviour through Do3_Awake, Do2_Die and OnWallCollision. The move sound
 * path is built from AllSounds in Awake. It is posted each time the standard animation state is
 * entered while the enemy is alive.
 */
using Priravia.Engine;
using Priravia.Engine.Tools;
using Priravia.StateMachines;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public abstract class BasicEnemy : MonsterEnemy
    {
        // Particles
        [SerializeField]
        private GameObject deathParticlesPrefab;

        private Priravia.Timers.Timer timer;

        protected string MoveSound { get; private set; }

        protected sealed override void Do2_Awake()
        {
            // Creates a 0.1 second cooldown; platform contacts during it are ignored, so one bump
            // gives one wall reaction.
            timer = CreateTimer(0.1f);
            MoveSound = AllSounds + "/Move";
            Do3_Awake();
        }

        protected virtual void Do3_Awake() { }

        protected sealed override void Do2_OnEnable()
        {
            // The handler is added on enable and removed on disable, so it fires only while the
            // component is enabled.
            SpriteAnimator.GetBehaviour<StandardStateBehaviour>().StateEnter += OnDefaultAnimationStart;
        }

        protected sealed override void Do2_OnDisable()
        {
            StandardStateBehaviour stateBehaviour = SpriteAnimator.GetBehaviour<StandardStateBehaviour>();

            // The handler is removed only if the state behaviour can still be found.
            if (stateBehaviour != null)
                stateBehaviour.StateEnter -= OnDefaultAnimationStart;
        }

        protected sealed override void Do1_Die()
        {
            // Stopping the timer here ends any wall cooldown that is still running at death.
            timer.Stop();

            // Play particles
            if (!IsAttackElement) {
                // Ordinary enemies spawn death particles at their own position and rotation;
                // attack elements skip them.
                GameObject particles = Instantiate(deathParticlesPrefab);
                particles.transform.SetPositionAndRotation(transform.position, transform.rotation);
            }

            Do2_Die();
        }

        protected virtual void Do2_Die() { }

        protected void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.gameObject.tag.MatchTags("Platform")) {
                // A contact counts when the cooldown has never run or has already finished.
                if (!timer.Running || timer.IsDone()) {
                    // Attack elements play a wall-hit sound and die on platform contact, instead
                    // of handing the contact to OnWallCollision.
                    if (IsAttackElement) {
                        this.PlaySound("Sfx/Boss4b/MonsterHitWall");
                        Die();
                    } else {
                        timer.Start();
                        OnWallCollision(collider);
                    }
                }
            } else if (collider.gameObject.CompareTag("Plantorch Light") || collider.gameObject.CompareTag("Enemy Laser"))
                Die();
            else if (collider.gameObject.CompareTag("PlayerCollider") && collider.transform.parent.GetComponent<Player>().HasLight)
                Die();
        }

        protected abstract void OnWallCollision(Collider2D collider);

        private void OnDefaultAnimationStart()
        {
            // The Alive check keeps a dying enemy from posting move sounds or running subclass
            // logic.
            if (Alive) {
                Fabric.EventManager.Instance.PostEvent(MoveSound, gameObject);
                Do1_OnDefaultAnimationStart();
            }
        }

        protected virtual void Do1_OnDefaultAnimationStart() { }
    }
}
