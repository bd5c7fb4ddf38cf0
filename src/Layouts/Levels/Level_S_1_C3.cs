/*
 * Waits until the first portal in Portal.Portals reports open, then has Bou say one line.
 */
namespace Priravia.Layouts.Levels
{
	using Priravia.Behaviours.Main;
	using Priravia.Behaviours.Simple;
	using Priravia.Engine.Core;
	using Priravia.Engine.Dialogs;
	using System.Collections.Generic;
	using UnityEngine;

	public class Level_S_1_C3 : Level
	{
		public Level_S_1_C3(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings,
			bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true) { }

		/// <summary>
		/// Nothing is yielded after the Bou line is posted, so the script finishes as soon as the
		/// line is shown. It does not wait for the dialog to advance.
		/// </summary>
		protected sealed override IEnumerable<object> InGameDialogScript()
		{
			DialogText dialog = DialogText.Instance;
			dialog.VerticalVarActive = true;

			// Wait until the portal is open
			yield return new WaitUntil(Portal.Portals[0].IsOpen);

			// Bou dialogue
			dialog.BouSays("Level S 1-C3 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, 
				"Sfx/Cutscene/BouTalk", 1, 0.25f, 0.25f));
		}
	}
}
