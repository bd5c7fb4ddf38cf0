/*
 * Runs a boss-fight fruit through three stages: Bou fetches it and carries it to a random
 * Boss1FruitDropLocation, the player touches it to launch it spinning toward x = 61, and it then
 * explodes. Hitting an Enemy-tagged collider scatters spores. Reaching the destination, or meeting
 * a laser or player bullet, counts as a miss and resets Boss1Manager's fruit timer. Launched
 * switches between the carried and flying stages and is also read by Boss1Bullet.
 */
using System.Collections.Generic;
using Fabric;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Boss1Fruit : MainBehaviourModule
    {
        #region EDITOR UI
        private const string BOSS1_FRUIT_PARTICLES_PREFAB = "Prefabs/InGame/Boss1FruitParticles";
        private const string BOSS1_FRUIT_SPORE_PREFAB = "Prefabs/InGame/Boss1FruitSpore";
        private const float BULLET_DESTINATION_X = 61;
        private const int FRUIT_PARTICLES_COUNT = 25;
        #endregion

        /// <summary>
        /// Bou is sent to the fruit plus this offset, and the fruit is later placed at minus this
        /// offset in Bou's local space, so it hangs 0.25 below Bou.
        /// </summary>
        private static Vector2 BouOffset = new Vector2(0f, 0.25f);

        #region Behaviours
        private SpriteRenderer spriteRenderer;
        private AngleVariation angleVar;
        private SizeVariation sizeVar;
        private MoveTo moveTo;
        private RotateTo rotateTo;
        #endregion

        public bool Launched { get; private set; }

        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            angleVar = GetComponent<AngleVariation>();
            sizeVar = GetComponent<SizeVariation>();
            moveTo = GetComponent<MoveTo>();
            rotateTo = GetComponent<RotateTo>();

            moveTo.StopMoving += OnMoveToComplete;
        }

        public sealed override void Do1_Start()
        {
            StartCoroutine(BouGetFruit());
        }

        private IEnumerator<object> BouGetFruit()
        {
            Bou bou = SingletonMainBehaviourModule<Bou>.Instance;

            bou.MoveToward((Vector2)transform.position + BouOffset);
            // WaitWhile polls bou.IsMoving every frame, so each leg resumes only once Bou has
            // stopped.
            yield return new WaitWhile(bou.IsMoving);
            // Once Bou arrives, the fruit is drawn on the Effects layer, its angle and size
            // variations are switched off, and it is reparented with a zero local angle.
            spriteRenderer.sortingLayerName = "Effects";
            angleVar.Active = false;
            sizeVar.Active = false;
            transform.SetParent(bou.transform);
            transform.SetLocalAngle(0);
            transform.SetLocalPosition2D(-BouOffset);

            bou.MoveToward((Vector2)Boss1FruitDropLocation.GetRandomInstance().transform.position + BouOffset);
            yield return new WaitWhile(bou.IsMoving);
            transform.SetParent(null);
            // After release the fruit is put on the PlayerBullets layer, and Bou goes back to
            // following the player.
            gameObject.layer = (int)Layer.PlayerBullets;
            bou.FollowPlayer();
            yield break;
        }

        private void Explode(bool hitBoss)
        {
            GameObject hitParticles =
              Layout.CreateGameObject(BOSS1_FRUIT_PARTICLES_PREFAB);
            hitParticles.transform.SetGlobalPosition2D(transform.position);

            if (hitBoss)
            {
                for (int i = 0; i < FRUIT_PARTICLES_COUNT; ++i)
                {
                    Boss1FruitSpore fruitParticle =
                        Layout.CreateGameObject(BOSS1_FRUIT_SPORE_PREFAB).GetComponent<Boss1FruitSpore>();
                    fruitParticle.transform.position = transform.position;
                    fruitParticle.Init();
                }

                EventManager.Instance.PostEvent("Sfx/Boss1/FruitHit", hitParticles);
            }
            else
            {
                EventManager.Instance.PostEvent("Sfx/Boss1/FruitFail", hitParticles);
                // Only a miss restarts the boss manager's fruit timer.
                SingletonMainBehaviourModule<Boss1Manager>.Instance.ResetFruitTimer();
            }

            Destroy(gameObject);
        }

        private void OnMoveToComplete()
        {
            // The fruit's own MoveTo is started only on launch, so its finishing means the fruit
            // reached x = 61 without striking an enemy.
            Explode(false);
        }

        protected void OnTriggerEnter2D(Collider2D collider)
        {
            if (Launched)
            {
                if (collider.CompareTag("Enemy"))
                    Explode(true);
                else if (collider.CompareTag("Enemy Laser") ||
                           collider.CompareTag("Player Bullet"))
                    Explode(false);
            }
            else if (collider.CompareTag("PlayerCollider"))
            {
                Launched = true;

                moveTo.MoveToward(new Vector2(BULLET_DESTINATION_X, transform.position.y));
                rotateTo.UpdateAngleFromTransform();
                // The angle is synced from the transform first, so the target 1000 below the
                // current angle is measured from the fruit's actual rotation.
                rotateTo.RotateToward(rotateTo.Angle - 1000);
                EventManager.Instance.PostEvent("Sfx/Boss1/FruitLaunch", SingletonMainBehaviourModule<Boss1Manager>.GameObject);
            }
            else if (collider.CompareTag("Enemy Laser"))
                Explode(false);
        }
    }
}
