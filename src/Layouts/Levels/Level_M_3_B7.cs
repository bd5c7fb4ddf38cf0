/*
 * Spawns a Bou from a prefab and places it at the first Bou position. After the layout becomes
 * visible, it moves to the second position and says two lines. It then returns and is destroyed.
 * Yielded waits keep the move, the dialogue and the return strictly in sequence.
 */
namespace Priravia.Layouts.Levels
{
	using Priravia.Behaviours.Main;
	using Priravia.Behaviours.Simple;
	using Priravia.Engine.Core;
	using Priravia.Engine.Dialogs;
	using System.Collections.Generic;
	using UnityEngine;

	public class Level_M_3_B7 : Level
	{
		public Level_M_3_B7(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings,
			bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true) { }

		protected sealed override IEnumerable<object> InGameDialogScript()
		{
			Bou bou = Layout.CreateGameObject("Prefabs/InGame/Bou").GetComponent<Bou>();

			// Teleportation Bou into position
			bou.SetPosition(BouPosition.SafeGet(0));
			DialogText dialog = DialogText.Instance;
			dialog.VerticalVarActive = true;

			yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

			// Moving bou into up position
			bou.MoveToward(BouPosition.SafeGet(1));
			// WaitWhile polls bou.IsMoving every frame, so a move that never ends would hold the
			// script at this point indefinitely.
			yield return new WaitWhile(bou.IsMoving);

			// Dialogue in up position
			dialog.BouSays("Level M 3-B7 D1", DialogPosition.SafeGet(0), new BouDialogParams(
				true, "Sfx/Cutscene/BouTalk", 2.5f, 0.5f, 0.5f));
			yield return dialog.WaitUntilNextDialog();

			dialog.BouSays("Level M 3-B7 D2", DialogPosition.SafeGet(0), new BouDialogParams(
				true, "Sfx/Cutscene/BouTalk", 2.5f, 0.5f, 0.5f));
			yield return dialog.WaitUntilNextDialog();

			// Moving Bou back into original position
			bou.MoveToward(BouPosition.SafeGet(0));
			yield return new WaitWhile(bou.IsMoving);

			// Destroying bou
			Object.Destroy(bou.gameObject);
		}
	}
}
