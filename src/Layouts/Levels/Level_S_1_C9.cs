/*
 * Plays a short in-game dialog for this boss-gate level. After one frame ends, Bou walks to the
 * first marked position. Only once it has stopped moving does it speak a single line, which the
 * script holds until the dialog advances.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using UnityEngine;


namespace Priravia.Layouts.Levels
{
	public class Level_S_1_C9 : BossGateLevel
	{

		public Level_S_1_C9(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings)
		{
			
		}


		protected sealed override IEnumerable<object> InGameDialogScript()
		{
			DialogText dialog = DialogText.Instance;
			Bou bou = SingletonMainBehaviourModule<Bou>.Instance;

			dialog.VerticalVarActive = true;

			// Bou is not sent off until the current frame has finished.
			yield return new WaitForEndOfFrame();

			bou.MoveToward(BouPosition.SafeGet(0));
			// Re-checks bou.IsMoving every frame, so the line never appears while Bou is still
			// travelling.
			yield return new WaitWhile(bou.IsMoving);

			dialog.BouSays("Level S 1-C9 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
			yield return dialog.WaitUntilNextDialog();

		}

	}

}
