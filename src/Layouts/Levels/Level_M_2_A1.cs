/*
 * Runs this level's in-game dialog. A Bou prefab appears at marker 0 and walks to marker 1 once
 * the layout is visible. It says one line that plays a talk sound and dismisses itself, returns to
 * marker 0 and is destroyed. Each yield holds the script until the step before it has finished.
 */
using System.Collections.Generic;
using Priravia.Behaviours;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
    public class Level_M_2_A1 : Level
    {
		public Level_M_2_A1(World world, string levelName, LevelLink2D prevLevel1,
			SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings)
		{
		}

		protected override IEnumerable<object> InGameDialogScript()
		{
			var bou = CreateGameObject("Prefabs/InGame/Bou").GetComponent<Bou>();
			// Marker 0 serves as both the entry and exit point; marker 1 is where the line is
			// spoken.
			bou.SetPosition(BouPosition.SafeGet(0));
			var dialog = DialogText.Instance;
			dialog.VerticalVarActive = true;

			yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

			bou.MoveToward(BouPosition.SafeGet(1));
			yield return new WaitWhile(bou.IsMoving);

			// The line plays a talk sound and leaves by itself after 2.5 s.
			dialog.BouSays("Level M 2-A1 D1",
				DialogPosition.SafeGet(0),
				new BouDialogParams(sound: "Sfx/Cutscene/BouTalk", waitTime: 2.5f));
			yield return dialog.WaitUntilNextDialog();

			bou.MoveToward(BouPosition.SafeGet(0));
			yield return new WaitWhile(bou.IsMoving);
			// Destruction waits for the return move, so Bou is never removed mid-walk.
			Object.Destroy(bou.gameObject);
		}
	}
}
