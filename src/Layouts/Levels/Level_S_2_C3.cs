/*
 * Unlocks the EyesClosed achievement if the portal is reached while the runic rock has not been
 * activated during this layout run. Layout init clears the flag and subscribes to the
 * HiddenBlocksFader event, which sets the flag; layout end removes the handler.
 */
using Priravia.Behaviours.Main;
using Priravia.Engine.Platforms;
using Priravia.Engine.Core;
using UnityEngine;


namespace Priravia.Layouts.Levels
{
	public class Level_S_2_C3 : Level
	{

		private bool touchedRunicRock;


		public Level_S_2_C3(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings, bool isAvailableInMenu = true)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, isAvailableInMenu)
		{
		}


		protected sealed override void Do3_InitLayout()
		{
			// Cleared on every init, so an activation in an earlier run does not count against
			// this one.
			touchedRunicRock = false;
			SingletonMainBehaviourModule<HiddenBlocksFader>.Instance.RunicRockActivated += OnRunicRockActivated;
		}

		protected sealed override void Do2_OnLayoutEnd()
		{
			// Removing the handler stops later activations from reaching this level after its
			// layout ends.
			SingletonMainBehaviourModule<HiddenBlocksFader>.Instance.RunicRockActivated -= OnRunicRockActivated;
		}

		protected sealed override void Do1_OnPortalReached()
		{
			if (!touchedRunicRock)
			{
				Achievement.EyesClosed.Unlock();
			}
		}


		private void OnRunicRockActivated()
		{
			touchedRunicRock = true;
		}

	}

}
