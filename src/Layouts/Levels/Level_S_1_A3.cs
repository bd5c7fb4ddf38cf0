/*
 * Moves the singleton Bou to the first Bou position one frame-end after the script starts. It
 * turns Bou left and shows a single line, then waits for the dialog to advance. Bou is not created
 * or destroyed here.
 */
namespace Priravia.Layouts.Levels
{
	using Priravia.Behaviours.Main;
	using Priravia.Behaviours.Simple;
	using Priravia.Engine.Core;
	using Priravia.Engine.Dialogs;
	using System.Collections.Generic;
	using UnityEngine;

	public class Level_S_1_A3 : Level
	{
		public Level_S_1_A3(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings,
			bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true) { }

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
			// TurnLeft runs only after the wait above, once Bou has stopped moving.
			bou.TurnLeft();

			// Dialogue in up position
			dialog.BouSays("Level S 1-A3 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, 
				"Sfx/Cutscene/BouTalk", 2.5f, 0.5f, 0.5f));
			yield return dialog.WaitUntilNextDialog();
		}
	}
}
