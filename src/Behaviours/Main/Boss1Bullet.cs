/*
 * Drives a boss projectile that flies level to x = -11 and explodes when it arrives or on most
 * trigger hits. Awake caches the Animator, SizeVariation and MoveTo and subscribes to
 * MoveTo.StopMoving. Start launches the move. Both that event and the trigger handler lead to
 * Explode, which spawns particles, posts a sound and destroys the object.
 */
using Fabric;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Boss1Bullet : MainBehaviourModule
    {
        #region EDITOR UI
        private const string BOSS1_BULLET_PARTICLES_PREFAB = "Prefabs/InGame/Boss1BulletParticles";
        private const float BULLET_DESTINATION_X = -11;
        #endregion

        #region Behaviours
        private Animator spriteAnimator;
        private SizeVariation sizeVar;
        private MoveTo moveTo;
        #endregion

        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            spriteAnimator = GetComponent<Animator>();
            sizeVar = GetComponent<SizeVariation>();
            moveTo = GetComponent<MoveTo>();

            moveTo.StopMoving += OnMoveToComplete;
        }

        public sealed override void Do1_Start()
        {
            moveTo.MoveToward(new Vector2(BULLET_DESTINATION_X, transform.position.y));
        }

        /// <summary>
        /// Keeps the sprite animation in step with the module's Running flag, pausing it whenever
        /// the module is not running.
        /// </summary>
        protected sealed override void Do1_OnRunningUpdate()
        {
            if (Running)
                spriteAnimator.Unpause();
            else
                spriteAnimator.Pause();
        }

        public void SetSize(float size)
        {
            // The scale is written before the size variation is reset, and Explode later copies
            // this scale onto the particles.
            transform.SetLocalScale2D(size, size);
            sizeVar.ResetVariationAndActivate(false);
        }

        private void Explode()
        {
            GameObject explosion =
                Layout.CreateGameObject(BOSS1_BULLET_PARTICLES_PREFAB);
            explosion.transform.SetGlobalPosition2D(transform.position);
            explosion.transform.localScale = transform.localScale;
            EventManager.Instance.PostEvent("Sfx/Boss1/BulletHit", explosion);
            Destroy(gameObject);
        }

        private void OnMoveToComplete()
        {
            Explode();
        }

        protected void OnTriggerEnter2D(Collider2D collider)
        {
            // A collider tagged Player Bullet leaves the bullet intact unless its Boss1Fruit has
            // been Launched; every other tag, and a launched fruit, makes the bullet explode.
            if (!collider.CompareTag("Player Bullet") ||
                 collider.GetComponent<Boss1Fruit>().Launched)
                Explode();
        }
    }
}
