/*
 * Animates a mushroom platform while the player touches it. Enter and exit events from colliders
 * tagged PlayerCollider adjust a counter. The Touch trigger fires only when the first such
 * collider enters, and Default fires only when the last one leaves.
 */
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class MushroomPlatform : MainBehaviourModule
    {
        /// <summary>
        /// Number of PlayerCollider colliders currently overlapping; more than one can overlap at
        /// once.
        /// </summary>
        private int playerCount;
        private Animator animator;

        protected override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            animator = GetComponent<Animator>();
        }

        protected void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.gameObject.CompareTag("PlayerCollider"))
            {
                playerCount++;
                if (playerCount == 1)
                    animator.SetTrigger("Touch");
            }
        }

        protected void OnTriggerExit2D(Collider2D collider)
        {
            if (collider.gameObject.CompareTag("PlayerCollider"))
            {
                playerCount--;
                if (playerCount == 0)
                    animator.SetTrigger("Default");
            }
        }
    }
}
