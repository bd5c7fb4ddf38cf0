/*
 * Plays this level's in-game dialogue with a Bou created from a prefab. Bou starts at the first
 * Bou position and flies to the second once the layout is visible. It speaks two lines that each
 * wait for the dialog to advance, then flies back and is removed. The script runs as a chain of
 * yielded waits.
 */
namespace Priravia.Layouts.Levels
{
	using Priravia.Behaviours.Main;
	using Priravia.Behaviours.Simple;
	using Priravia.Engine.Core;
	using Priravia.Engine.Dialogs;
	using System.Collections.Generic;
	using UnityEngine;

	public class Level_M_4_A1 : Level
	{

		public Level_M_4_A1(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings,
			bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true) { }

		protected sealed override IEnumerable<object> InGameDialogScript()
		{
			// Because this Bou is a fresh instance, the Object.Destroy call at the end is what
			// removes it from the scene.
			Bou bou = Layout.CreateGameObject("Prefabs/InGame/Bou").GetComponent<Bou>();

			// Teleportation Bou into position
			bou.SetPosition(BouPosition.SafeGet(0));
			DialogText dialog = DialogText.Instance;
			dialog.VerticalVarActive = true;

			yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

			// Moving bou into up position
			bou.MoveToward(BouPosition.SafeGet(1));
			yield return new WaitWhile(bou.IsMoving);

			// Dialogue in up position
			dialog.BouSays("Level M 4-A1 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 2.5f, 0.5f, 0.5f));
			yield return dialog.WaitUntilNextDialog();

			dialog.BouSays("Level M 4-A1 D2", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 2.5f, 0.5f, 0.5f));
			yield return dialog.WaitUntilNextDialog();

			// Moving Bou back into original position
			bou.MoveToward(BouPosition.SafeGet(0));
			yield return new WaitWhile(bou.IsMoving);

			// Destroying bou
			Object.Destroy(bou.gameObject);
		}
	}
}
