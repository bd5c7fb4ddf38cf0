/*
 * Moves the singleton Bou to the first position and shows a line. While that line is shown, Bou
 * heads for the second position. Once both the dialog and the move are done, it shows a second
 * line at the matching dialog position.
 */
namespace Priravia.Layouts.Levels
{
	using Priravia.Behaviours.Main;
    using Priravia.Behaviours.Simple;
    using Priravia.Engine.Core;
	using Priravia.Engine.Dialogs;
	using System.Collections.Generic;
	using UnityEngine;

	public class Level_S_1_B1 : Level
	{
		public Level_S_1_B1(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings,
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

			// Dialogue in up position
			dialog.BouSays("Level S 1-B1 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, 
				"Sfx/Cutscene/BouTalk", 1, 0.25f, 0.25f));

			// Bou moving to down position
			bou.MoveToward(BouPosition.SafeGet(1));

			// The move toward position 1 was started before this wait, so it overlaps the first
			// line. If it ends first, the next WaitWhile returns at once; otherwise the script
			// waits for it after the dialog advances.
			yield return dialog.WaitUntilNextDialog();
			// Wait end bou movement
			yield return new WaitWhile(bou.IsMoving);

			// Dialogue when Bou is down
			dialog.BouSays("Level S 1-B1 D2", DialogPosition.SafeGet(1), new BouDialogParams(true, 
				"Sfx/Cutscene/BouTalk", 2.5f, 0.5f, 0.5f));
			yield return dialog.WaitUntilNextDialog();
		}
	}
}
