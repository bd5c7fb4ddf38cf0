/*
 * Runs a two-line in-game dialog for this level. After one frame ends, Bou walks to the first
 * marked position and speaks once. It then turns left and speaks a second line from the same
 * dialog position, and each line is held until the dialog advances.
 */
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using System.Collections.Generic;
using UnityEngine;


namespace Priravia.Layouts.Levels
{

	public class Level_S_2_A1 : Level
	{
		
		public Level_S_2_A1(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true)
		{
		}


		protected sealed override IEnumerable<object> InGameDialogScript()
		{
			DialogText dialog = DialogText.Instance;
			Bou bou = SingletonMainBehaviourModule<Bou>.Instance;

			dialog.VerticalVarActive = true;

			yield return new WaitForEndOfFrame();

			bou.MoveToward(BouPosition.SafeGet(0));
			// The first line waits until Bou has stopped at its position.
			yield return new WaitWhile(bou.IsMoving);

			dialog.BouSays("Level S 2-A1 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
			yield return dialog.WaitUntilNextDialog();

			// The turn comes only after the first line is dismissed, so Bou faces left just for
			// the second line.
			bou.TurnLeft();

			dialog.BouSays("Level S 2-A1 D2", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
			yield return dialog.WaitUntilNextDialog();

		}

	}

}
