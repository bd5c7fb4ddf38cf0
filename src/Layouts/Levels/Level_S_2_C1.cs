/*
 * Plays a one-line in-game dialog. After one frame ends, Bou walks to the first marked position
 * and turns left once it has stopped. It then speaks the line, which stays until the dialog
 * advances.
 */
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using System.Collections.Generic;
using UnityEngine;


namespace Priravia.Layouts.Levels
{

	public class Level_S_2_C1 : Level
	{

		public Level_S_2_C1(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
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
			yield return new WaitWhile(bou.IsMoving);

			// Turning before speaking means Bou already faces left when the line appears.
			bou.TurnLeft();

			dialog.BouSays("Level S 2-C1 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
			yield return dialog.WaitUntilNextDialog();

		}

	}

}
