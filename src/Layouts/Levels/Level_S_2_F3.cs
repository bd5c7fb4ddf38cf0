/*
 * Plays a single in-game dialog line for this level. After one frame ends, Bou is sent to the
 * first marked position. The line is shown only after Bou stops moving, then held until the dialog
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
	
	public class Level_S_2_F3 : Level
	{
		
		public Level_S_2_F3(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true)
		{
		}


		/// <summary>
		/// Not sealed, so a subclass can still replace this dialog script.
		/// </summary>
		protected override IEnumerable<object> InGameDialogScript()
		{
			DialogText dialog = DialogText.Instance;
			Bou bou = SingletonMainBehaviourModule<Bou>.Instance;

			dialog.VerticalVarActive = true;

			yield return new WaitForEndOfFrame();

			bou.MoveToward(BouPosition.SafeGet(0));
			yield return new WaitWhile(bou.IsMoving);

			dialog.BouSays("Level S 2-F3 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
			yield return dialog.WaitUntilNextDialog();

		}

	}

}
