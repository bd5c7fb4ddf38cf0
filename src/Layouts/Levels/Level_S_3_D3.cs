/*
 * A coroutine scripts this level's dialog. After one frame Bou moves to the first BouPosition, and
 * once it has stopped it says two lines in turn at the first DialogPosition, each waiting until
 * the dialog advances.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
    public class Level_S_3_D3 : Level
	{
		public Level_S_3_D3(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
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
            // WaitWhile polls IsMoving every frame, so the first line starts on the first frame
            // that Bou is no longer moving.
            yield return new WaitWhile(bou.IsMoving);

            dialog.BouSays("Level S 3-D3 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
            yield return dialog.WaitUntilNextDialog();

            // No turn happens between the lines, so Bou keeps the facing it had when it arrived.
            dialog.BouSays("Level S 3-D3 D2", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
            yield return dialog.WaitUntilNextDialog();
        }
	}
}
