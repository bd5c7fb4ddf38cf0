/*
 * A coroutine scripts this level's dialog. Bou walks to the first BouPosition and says a first
 * line once it has stopped, then turns left and says a second, with both lines at the first
 * DialogPosition.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
    public class Level_S_3_F1 : Level
	{
		public Level_S_3_F1(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings,true)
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

            dialog.BouSays("Level S 3-F1 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
            yield return dialog.WaitUntilNextDialog();

            // Bou turns between the two lines, so the second is spoken facing left, while the
            // first keeps the facing Bou had on arrival.
            bou.TurnLeft();
            dialog.BouSays("Level S 3-F1 D2", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
            yield return dialog.WaitUntilNextDialog();
        }
    }
}
