/*
 * A coroutine scripts this level's dialog. After one frame Bou walks to the first BouPosition,
 * turns left once it has stopped and says one line at the first DialogPosition.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
    public class Level_S_3_B1 : Level
    {
        public Level_S_3_B1(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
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
            // Bou turns only after WaitWhile sees it has stopped, so the line is spoken facing
            // left at the arrival point.
            bou.TurnLeft();

            dialog.BouSays("Level S 3-B1 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
            yield return dialog.WaitUntilNextDialog();
        }
	}
}
