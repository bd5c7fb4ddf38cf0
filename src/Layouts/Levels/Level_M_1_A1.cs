/*
 * Intro cutscene for this level. A spawned Bou walks from marker 0 to marker 1, says four lines in
 * turn at dialog position 0, waiting for each to end, then walks back and is destroyed. After that
 * the script starts the tip coroutine inherited from FirstLevel and fades out the skip message.
 */
using System.Collections.Generic;
using Priravia.Behaviours;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
	public class Level_M_1_A1 : FirstLevel
	{
		public Level_M_1_A1(World world, string levelName, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, soundSettings, isIncludedInDemo, scoreSettings)
		{
		}

		protected override IEnumerable<object> CutsceneScript()
		{
			// Bou is spawned and placed before the layout becomes visible, so it is already in
			// position when the fade ends.
			var bou = CreateGameObject("Prefabs/InGame/Bou").GetComponent<Bou>();
			bou.SetPosition(BouPosition.SafeGet(0));

			var dialog = DialogText.Instance;
			dialog.VerticalVarActive = true;

			yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

			var skipMessage = GetSkipMessage();

			bou.MoveToward(BouPosition.SafeGet(1));
			yield return new WaitWhile(bou.IsMoving);

			dialog.BouSays("Level M 1-A1 D1",
				DialogPosition.SafeGet(0));
			yield return dialog.WaitUntilNextDialog();


			dialog.BouSays("Level M 1-A1 D2",
				DialogPosition.SafeGet(0));
			yield return dialog.WaitUntilNextDialog();


			dialog.BouSays("Level M 1-A1 D3", 
				DialogPosition.SafeGet(0));
			yield return dialog.WaitUntilNextDialog();

			dialog.BouSays("Level M 1-A1 D4", 
				DialogPosition.SafeGet(0));
			yield return dialog.WaitUntilNextDialog();

			bou.MoveToward(BouPosition.SafeGet(0));
			yield return new WaitWhile(bou.IsMoving);
			// The object is destroyed only after the walk back to marker 0 has finished.
			Object.Destroy(bou.gameObject);

			// Started on the layout, so the tip can go on waiting for the portal after this script
			// has returned.
			Layout.StartCoroutine(DisplayHowToJumpMessage());

			skipMessage.FadeOut();
		}
	}
}
