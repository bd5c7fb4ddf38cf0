/*
 * This level's single Bou line is held back until the first player has a shadow, and is then shown
 * at the first DialogPosition.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
    public class Level_S_3_E1 : Level
    {
        public Level_S_3_E1(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true)
        {
		}
        protected sealed override IEnumerable<object> InGameDialogScript()
        {
            DialogText dialog = DialogText.Instance;
            Bou bou = SingletonMainBehaviourModule<Bou>.Instance;
            dialog.VerticalVarActive = true;
            // The condition is checked again every frame, so if player 0 never gets a shadow, the
            // line is never shown.
            yield return new WaitUntil(() => Player.PlayerAt(0).HasShadow);

            // Passes 3.5 as the third BouDialogParams argument, in place of the default that most
            // sibling levels use.
            dialog.BouSays("Level S 3-E1 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk",3.5f));
            yield return dialog.WaitUntilNextDialog();
        }
	}
}
