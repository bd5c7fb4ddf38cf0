/*
 * Moves a flying enemy in a straight line at a fixed heading on each physics step, and reverses
 * the heading when it hits a wall.
 */
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Fly : BasicEnemy
    {
        [Range(0f, 360)]
        [SerializeField]
        private float startDirection;
        private float direction;
        private float speed;

        [Range(0f, 50)]
        [SerializeField]
        private float startSpeed = 4.375f;

        protected sealed override string AllSounds
        {
            get { return "Sfx/Enemies/Fly"; }
        }

        protected sealed override void Do3_Awake()
        {
            direction = startDirection;
            speed = startSpeed;
        }

        /// <summary>
        /// Only the heading is restored here; speed keeps its current value.
        /// </summary>
        protected sealed override void ResetMonster()
        {
            direction = startDirection;
        }

        protected sealed override void Do2_FixedUpdate()
        {
            transform.position = transform.position.MovedToward(direction, speed * Time.deltaTime);
        }

        protected sealed override void OnWallCollision(Collider2D collider)
        {
            // Adding 180 modulo 360 keeps the heading in [0, 360): 90 becomes 270, and 270 becomes
            // 90.
            direction = (direction + 180) % 360;
        }
    }
}
