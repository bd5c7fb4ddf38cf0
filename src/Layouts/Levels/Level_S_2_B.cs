/*
 * Plays a single in-game dialog line for this level. After one frame ends, Bou is sent to the
 * first marked position. The line is shown only once Bou has stopped moving, then held until the
 * dialog advances.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using System.Collections.Generic;
using UnityEngine;


namespace Priravia.Layouts.Levels
{
	public class Level_S_2_B : Level
	{

		public Level_S_2_B(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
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
			// Re-checks bou.IsMoving every frame, so the line never appears while Bou is still
			// travelling.
			yield return new WaitWhile(bou.IsMoving);

			dialog.BouSays("Level S 2-B D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
			yield return dialog.WaitUntilNextDialog();

		}

	}

}
