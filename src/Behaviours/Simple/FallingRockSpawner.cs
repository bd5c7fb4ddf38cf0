/*
 * Spawns one FallingRock prefab at the position of each child under the SpawnPositions child. When
 * a sound name is given, it posts that sound event, counts the spawned rocks and subscribes to
 * each rock's Destruction event. It then posts a stop for the same sound once the count reaches
 * zero. Spawners are stored in a shared map under their serialized string key.
 */
using UnityEngine;
using Fabric; // EventManager, EventAction
using Priravia.Engine.Core; // Layout
using Priravia.Behaviours.Main; // FallingRock
using Priravia.Engine.Tools; // ChildExtensions

namespace Priravia.Behaviours.Simple
{
    public class FallingRockSpawner : MapedBehaviour<string, FallingRockSpawner>
    {
        /// <summary>
        /// Resource path of the rock prefab handed to Layout.CreateGameObject.
        /// </summary>
        private const string FALLING_ROCK_PREFAB = "Prefabs/InGame/FallingRock";


        // Settings
        [SerializeField]
        private string key;

        private Transform spawnPositions;
        /// <summary>
        /// Number of rocks still alive from the last call that passed a sound. It is decremented by
        /// OnRockDestroyed.
        /// </summary>
        private int rockCount;
        private string sound;


        protected sealed override void Do1_Awake()
        {
            // Requires a child named SpawnPositions; each of its children marks one spawn point.
            spawnPositions = this.GetChildWithName("SpawnPositions");
        }

        public override string GetKey()
        {
            return key;
        }

        // optional sound
        public void SpawnRocks(string sound = null)
        {
            // Without a sound, rocks are spawned but neither counted nor subscribed to, so no stop
            // event is ever posted.
            bool playSound = (sound != null);
            if (playSound)
            {
                this.sound = sound;
                // With 3 spawn points the count starts at 3, and the stop event is posted on the
                // third destruction. A second call with a sound resets this count and replaces the
                // stored sound.
                rockCount = spawnPositions.childCount;
                EventManager.Instance.PostEvent(this.sound, gameObject);
            }

            foreach (Transform spPos in spawnPositions)
            {
                FallingRock fr = Layout.CreateGameObject(FALLING_ROCK_PREFAB).GetComponent<FallingRock>();
                fr.transform.SetGlobalPosition2D(spPos.position);
                fr.Init();
                if (playSound)
                    fr.Destruction += OnRockDestroyed;
            }
        }

        private void OnRockDestroyed()
        {
            --rockCount;
            // The <= check also covers extra destruction calls after zero; each of them posts the
            // stop again.
            if (rockCount <= 0)
                EventManager.Instance.PostEvent(sound, EventAction.StopSound, gameObject);
        }

    }

} // Priravia.Behaviours.Simple
