/*
 * Once the layout is visible, shows two narration lines centred on the camera one after the other,
 * waiting for each to end. Vertical variation on the dialog text is switched on first, so both
 * lines use it.
 */
using System.Collections.Generic;
using UnityEngine;
using Priravia.Behaviours;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Dialogs;
using Priravia.Engine.Core;
using Priravia.Layouts.Levels;

namespace Priravia.Layouts.Cutscenes
{
    public class Cutscene_S_4_A1: CutsceneLayout
    {
		public Cutscene_S_4_A1(Level_S_4_A1 level) : base(level)
		{
		}

        protected sealed override IEnumerable<object> CutsceneScript()
        {
			var dialog = DialogText.Instance;
			dialog.VerticalVarActive = true;

			yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

			var skipMessage = GetSkipMessage();

			dialog.NaratorSays("Level S 4-A1 D1",
				new DialogCoords(MainCamera.Instance.GetPosition()));
			yield return dialog.WaitUntilNextDialog();

			dialog.NaratorSays("Level S 4-A1 D2",
				new DialogCoords(MainCamera.Instance.GetPosition()));
			yield return dialog.WaitUntilNextDialog();

			// The skip message fades only after both lines, so skipping stays available
			// throughout.
			skipMessage.FadeOut();
		}
    }
}
