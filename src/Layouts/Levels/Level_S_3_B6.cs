/*
 * Two Bou lines play in turn at the first DialogPosition once the layout has faded in, and each
 * waits until the dialog advances; Bou does not move.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
    public class Level_S_3_B6 : Level
	{
		public Level_S_3_B6(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true)
		{
		}
        protected sealed override IEnumerable<object> InGameDialogScript()
        {
            DialogText dialog = DialogText.Instance;
            Bou bou = SingletonMainBehaviourModule<Bou>.Instance;
            dialog.VerticalVarActive = true;
            // Sibling scripts wait a single frame, but this one waits until the fader reports the
            // layout visible, so the first line never shows during the fade.
            yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

            // The first line passes 1 as the third BouDialogParams argument, while the second line
            // uses the default.
            dialog.BouSays("Level S 3-B6 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk",1));
            yield return dialog.WaitUntilNextDialog();

            dialog.BouSays("Level S 3-B6 D2", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
            yield return dialog.WaitUntilNextDialog();
        }
    }
}
