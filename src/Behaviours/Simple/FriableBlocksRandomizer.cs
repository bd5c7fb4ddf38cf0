/*
 * Serves random sprites for friable blocks from a singleton that is created from a prefab the
 * first time one is requested. The sprite array is filled in the inspector.
 */
using UnityEngine;
using Priravia.Engine.Core; // Layout
using Priravia.Engine.Tools; // ArrayExtension

namespace Priravia.Behaviours.Simple
{
    public class FriableBlocksRandomizer : SingletonBehaviour<FriableBlocksRandomizer>
    {
        private const string FRIABLE_BLOCKS_RANDOMIZER_PREFAB = "Prefabs/Basic/FriableBlocksRandomizer";
        
        [SerializeField]
        private Sprite[] sprites = new Sprite[5];

        public static Sprite GetRandomSprite()
        { 
            // The next line reads Instance straight away, so the prefab's component must register
            // itself as the singleton while it is created.
            if (SingletonBehaviour<FriableBlocksRandomizer>.Instance == null)
                Layout.CreateGameObject(FRIABLE_BLOCKS_RANDOMIZER_PREFAB);
            return SingletonBehaviour<FriableBlocksRandomizer>.Instance.sprites.RandomElement();
        }

    } // FriableBlocksRandomizer

} // Priravia.Behaviours.Simple
