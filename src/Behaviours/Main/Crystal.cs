/*
 * Turns a crystal pickup into a burst of shards that fly toward the portals, then removes the
 * crystal. Shards are created from a prefab at the crystal's position and shared across the
 * portals in order. Portal.UpdatePortals is called after the crystal is scheduled for destruction.
 */
using System.Collections.Generic;
using Fabric;
using Priravia.Engine.Core;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Crystal : Trigger<Crystal>
    {
        const string CRYSTAL_SHARD_PREFAB = "Prefabs/InGame/CrystalShard";

        const int CRYSTAL_SHARD_COUNT = 10;
        const float CRYSTAL_SHARD_MIN_SPEED = 10f;
        const float CRYSTAL_SHARD_MAX_SPEED = 15f;

        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_OnTriggerEnter2D(Collider2D collider)
        {
            // Read once, before the loop, so every shard uses the same list.
            IList<Portal> portals = Portal.Portals;

            for (int i = 0; i < CRYSTAL_SHARD_COUNT; i++)
            {
                CrystalShard crystalShard = Layout.CreateGameObject(CRYSTAL_SHARD_PREFAB).GetComponent<CrystalShard>();
                crystalShard.transform.position = this.transform.position;
                // Each shard gets a random direction inside the unit circle (length at most 1), a
                // speed between 10 and 15, and a portal chosen round-robin. With 3 portals, shards
                // 0 to 9 go to 0,1,2,0,1,2,0,1,2,0. An empty portal list makes i % portals.Count
                // throw DivideByZeroException.
                crystalShard.Init(Random.insideUnitCircle, Random.Range(CRYSTAL_SHARD_MIN_SPEED, CRYSTAL_SHARD_MAX_SPEED), portals[i % portals.Count]);
            }

            EventManager.Instance.PostEvent("Sfx/Crystal/PickUp", this.gameObject);
            // Unity defers Destroy to the end of the frame, so the object still exists while
            // UpdatePortals runs.
            Destroy(this.gameObject);
            Portal.UpdatePortals();
        }
    }
}
