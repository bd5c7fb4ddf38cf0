/*
 * A coroutine scripts this level's in-game dialog. Bou walks to the first BouPosition and speaks
 * one line, then turns left and speaks a second, and each step waits for the one before it to
 * finish.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
    public class Level_S_3_A2 : Level
	{
		public Level_S_3_A2(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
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
            // The first line is held back until Bou has stopped, so it is spoken at the arrival
            // point.
            yield return new WaitWhile(bou.IsMoving);

            // Only this first line passes a third BouDialogParams argument (2); the second line
            // uses the default.
            dialog.BouSays("Level S 3-A2 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 2));
            yield return dialog.WaitUntilNextDialog();

            bou.TurnLeft();
            dialog.BouSays("Level S 3-A2 D2", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
            yield return dialog.WaitUntilNextDialog();
        }
	}
}
