/*
 * Supplies FallingObject with a boss rock's target, particle prefab and hit sound, so the rock
 * falls straight down from its current x to y = -7.
 */
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Boss1FallingRock : FallingObject
    {
        #region EDITOR UI
        private const string BOSS1_FALLING_ROCK_PARTICLES_PREFAB = "Prefabs/InGame/Boss1FallingRockParticles";
        private const float ROCK_DESTINATION_Y = -7;
        #endregion

        protected sealed override Vector2 GetDestination()
        {
            return new Vector2(transform.position.x, ROCK_DESTINATION_Y);
        }

        protected sealed override string GetPrefabName()
        {
            return BOSS1_FALLING_ROCK_PARTICLES_PREFAB;
        }

        protected sealed override string GetDestroySound()
        {
            return "Sfx/Boss1/RockHit";
        }
    }
}
