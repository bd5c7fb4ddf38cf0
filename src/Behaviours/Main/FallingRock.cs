/*
 * A falling object that drops 50 units straight down from where it stands at Init, with a random
 * scale of 0.4 to 0.7 and a rock particle effect and hit sound.
 */
using UnityEngine;

namespace Priravia.Behaviours.Main
{
	public class FallingRock : FallingObject
	{
		private const string FALLING_ROCK_PARTICLES_PREFAB = "Prefabs/InGame/FallingRockParticles";

		private const float FALL_DISTANCE = 50f;

		public FallingRock() : base()
		{

		}

		protected override sealed void Do1_Init()
		{
			float scale = Random.Range(0.4f, 0.7f);
			transform.localScale = new Vector3(scale, scale, 1);
		}

		protected override sealed Vector2 GetDestination()
		{
			// Computed at Init from the current position. Example: a rock starting at y=20 heads
			// for y=-30.
			return new Vector2(transform.position.x, transform.position.y - FALL_DISTANCE);
		}

		protected override sealed string GetPrefabName()
		{
			return FALLING_ROCK_PARTICLES_PREFAB;
		}

		protected override sealed string GetDestroySound()
		{
			return "Sfx/Boss1/RockHit";
		}
	}
}
