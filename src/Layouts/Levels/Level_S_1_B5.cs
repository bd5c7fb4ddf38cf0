namespace Priravia.Layouts.Levels
{
	using Priravia.Behaviours.Main;
	using Priravia.Behaviours.Simple;
	using Priravia.Engine.Core;
	using Priravia.Engine.Dialogs;
	using Priravia.Engine.Platforms;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Level where leaving an "Achievement" trigger while facing right three times unlocks the
	/// TheOtherRight achievement.
	/// </summary>
	public class Level_S_1_B5 : Level
	{
		/// <summary>
		/// Number of wrong rights to unlock the achievement
		/// </summary>
		private const int WRONG_WRITE = 3;

		/// <summary>
		/// Wrong right counter
		/// </summary>
		private int wrongRight;

		public Level_S_1_B5(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings,
			bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true) { }
		
		protected sealed override void Do3_InitLayout()
		{
			// Reset counter
			wrongRight = 0;

			// Each tagged object needs a CollisionNotifier, otherwise GetComponent returns null
			// here.
			foreach (TagedObject arrow in TagedObject.GetInstancesWhithTag("Achievement"))
			{
				// Listen to the trigger exits of each tagged object
				arrow.GetComponent<CollisionNotifier>().TriggerExit += OnTriggerExit2D;
			}
		}

		protected sealed override IEnumerable<object> InGameDialogScript()
		{
			DialogText dialog = DialogText.Instance;
			Bou bou = SingletonMainBehaviourModule<Bou>.Instance;
			dialog.VerticalVarActive = true;

			// Wait end of frame
			yield return new WaitForEndOfFrame();

			// Moving bou into up position
			bou.MoveToward(BouPosition.SafeGet(0));
			yield return new WaitWhile(bou.IsMoving);

			// Dialogue in up position
			dialog.BouSays("Level S 1-B5 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, 
				"Sfx/Cutscene/BouTalk", 2.5f, 0.5f, 0.5f));
			yield return dialog.WaitUntilNextDialog();
		}

		/// <summary>
		/// Handles trigger exits of every achievement-tagged object.
		/// </summary>
		private void OnTriggerExit2D(Collider2D collider)
		{
			// Only the player collider counts
			if (collider.CompareTag("PlayerCollider"))
			{
				// Test if player goes right
				if (collider.transform.parent.GetComponent<Player>().Direction)
				{
					++wrongRight;

					// The equality test makes the unlock fire only once: on the third exit, not
					// the fourth or later.
					if (wrongRight == WRONG_WRITE)
					{
						// Déblocage du succès
						Achievement.TheOtherRight.Unlock();
					}
				}
			}
		}
	}
}
