/*
 * Runs this level's in-game dialog. A spawned Bou walks from marker 0 to marker 1 and says two
 * timed lines with a talk sound, one after the other. It then walks back and is destroyed. Every
 * step waits for the previous one, so the second line starts only after the first has dismissed
 * itself.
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
    public class Level_M_3_A1 : Level
    {
		public Level_M_3_A1(World world, string levelName, LevelLink2D prevLevel1,
			SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings)
		{
		}
		/// <summary>
		/// Sealed, so levels derived from this one cannot replace the dialog.
		/// </summary>
		protected sealed override IEnumerable<object> InGameDialogScript()
		{
			var bou = CreateGameObject("Prefabs/InGame/Bou").GetComponent<Bou>();
			bou.SetPosition(BouPosition.SafeGet(0));
			var dialog = DialogText.Instance;
			dialog.VerticalVarActive = true;

			yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

			bou.MoveToward(BouPosition.SafeGet(1));
			yield return new WaitWhile(bou.IsMoving);

			// Both lines play a talk sound and leave by themselves after 2.5 s.
			dialog.BouSays("Level M 3-A1 D1",
				DialogPosition.SafeGet(0),
				new BouDialogParams(sound: "Sfx/Cutscene/BouTalk", waitTime: 2.5f));
			yield return dialog.WaitUntilNextDialog();

			// Reuses dialog position 0, so the second line appears where the first one was.
			dialog.BouSays("Level M 3-A1 D2",
				DialogPosition.SafeGet(0),
				new BouDialogParams(sound: "Sfx/Cutscene/BouTalk", waitTime: 2.5f));
			yield return dialog.WaitUntilNextDialog();

			bou.MoveToward(BouPosition.SafeGet(0));
			yield return new WaitWhile(bou.IsMoving);
			// Destroyed only after the return move has finished.
			Object.Destroy(bou.gameObject);
		}
	}
}
