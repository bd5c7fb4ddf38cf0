/*
 * A single Bou line is shown at the first DialogPosition one frame after the vertical bar is
 * switched on, and the script waits until the dialog advances; Bou does not move.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
    public class Level_S_3_A5 : Level
    {
        public Level_S_3_A5(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true)
		{
		}

        /// <summary>
        /// Unlike the sibling scripts, this override is not sealed, so a subclass may still replace
        /// the dialog.
        /// </summary>
        protected override IEnumerable<object> InGameDialogScript()
        {
            DialogText dialog = DialogText.Instance;
            Bou bou = SingletonMainBehaviourModule<Bou>.Instance;
            dialog.VerticalVarActive = true;
            yield return new WaitForEndOfFrame();

            dialog.BouSays("Level S 3-A5 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
            yield return dialog.WaitUntilNextDialog();
        }
    }
}
