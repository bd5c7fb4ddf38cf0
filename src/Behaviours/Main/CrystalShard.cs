/*
 * Moves a crystal shard that combines a decelerating burst in its initial direction with MoveTo
 * steering toward a portal. It destroys itself when MoveTo raises StopMoving. The StopMoving
 * handler is attached in Awake, so Init can be called straight after creation.
 */
using Fabric;
using Priravia.Behaviours.Move;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class CrystalShard : MainBehaviourModule
    {
        private const float DECELERATION = 15f;

        private Vector2 direction;
        private float speed;

        private MoveTo moveTo;

        protected override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            moveTo = this.GetComponent<MoveTo>();
            moveTo.StopMoving += OnMoveToComplete;
        }

        public void Init(Vector2 direction, float speed, Portal portal)
        {
            this.direction = direction;
            this.speed = speed;
            // Steering begins right away, at the same time as the burst in Do1_Update.
            moveTo.MoveToward(portal);
            EventManager.Instance.PostEvent("Sfx/Crystal/Slide", this.gameObject);
        }

        public sealed override void Do1_Update()
        {
            if (speed > 0f)
            {
                // The burst is added on top of MoveTo's motion. For example, a speed of 12 loses
                // 15 per second, so it ends after 0.8 s; a direction shorter than 1 scales the
                // step down.
                transform.position += (Vector3)(direction) * speed * Time.deltaTime;
                // The speed can go slightly below zero on the last frame, and the check above then
                // stops the burst.
                speed -= DECELERATION * Time.deltaTime;
            }
        }

        private void OnMoveToComplete()
        {
            Destroy(this.gameObject);
        }
    }
}
