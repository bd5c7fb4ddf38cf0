namespace Priravia.Layouts.Levels
{
	using Priravia.Behaviours.Main;
	using Priravia.Behaviours.Move;
	using Priravia.Behaviours.Simple;
	using Priravia.Engine.Core;
	using Priravia.Engine.Dialogs;
	using Priravia.Engine.Tools;
	using UnityEngine;

	/// <summary>
	/// Last story level, played over lava: sets up the lava ambiance, the music and the lava-death
	/// sound effect.
	/// </summary>
	public class Level_M_4_D : Level
	{
		/// <summary>
		/// Keeps the death effect from being applied twice and records that it has to be reverted.
		/// </summary>
		private bool playerDead = false;
		public sealed override bool IsLastLevelOfStory => true;

		public Level_M_4_D(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings,
			bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true) { }

		protected sealed override void Do3_InitLayout()
		{
			// Find the lava
			TranslatingObject lava = Priravia.Behaviours.Triggerable.GetObjectsWithTags("lava")[0].GetComponent<TranslatingObject>();
			// Getting lava sound container
			Transform lavaSoundContainer = lava.GetChildWithName("LavaSoundContainer");
			// Lava sound follows the player
			lavaSoundContainer.GetComponent<FollowObject>().objectToFollow = Player.FirstPlayer().gameObject;

			// Start lava sound effect
			LayoutSoundsManager.Instance.PlayLayoutSound("Sfx/LavaAmbiance", lavaSoundContainer);
		}

		protected sealed override void Do2_OnLayoutEnd()
		{
			// The player is supposed to have died
			if (playerDead && !GameEngine.Instance.TransitionFromSameLevel())
			{
				// Revert lava desintegration sound effect to null value
				playerDead = false;
				// Skipped while the same level is reloading, so the effect lasts until
				// OnLevelStarted resets it.
				FabricExtension.SetLavaDeath(Fabric.EventManager.Instance, false, 0.0f);
			}
		}

		protected sealed override void OnLevelStarted()
		{
			// Clears a death effect that carried over from the previous attempt at this level.
			if (playerDead)
			{
				// Revert lava desintegration sound effect to null value
				playerDead = false;
				FabricExtension.SetLavaDeath(Fabric.EventManager.Instance, false, 0.0f);
			}

			// No ambiance sound
			GameEngine.Instance.CurrentAmbiance = null;

			// Play game music
			GameEngine.Instance.CurrentMusic = "Music/World4/Zik3";
		}

		/// <summary>
		/// A restart leads to the same sound and music change as a death.
		/// </summary>
		protected sealed override void Do1_OnRestart()
		{
			// Same behaviour as a player death
			OnPlayerDeath();
		}

		public sealed override void OnPlayerDeath()
		{
			// The guard makes repeated deaths or restarts apply the effect only once per attempt.
			if (!playerDead)
			{
				// Setting playerDead
				playerDead = true;
				// Start lava desintegration sound effect and stop music
				FabricExtension.SetLavaDeath(Fabric.EventManager.Instance, true, 0.5f);
				GameEngine.Instance.CurrentMusic = null;
			}
		}
	}
}
