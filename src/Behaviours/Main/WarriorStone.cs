/*
 * Runs the key stone pickup cutscene. Bou speaks, moves to the stone's offset, picks the stone up
 * and waits for the fade to end. Once any current message has finished, Bou speaks again and
 * returns to following the player, and the stone object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Dialogs;

namespace Priravia.Behaviours.Main {
	public class WarriorStone : KeyStone {
		protected override sealed IEnumerator<object> TriggerCutscene() {
			DialogText dialog = DialogText.Instance;
			Bou bou = Bou.Instance;

			dialog.VerticalVarActive = true;
			dialog.BouSays("Level S 2-G4 D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 2.0f, 0.5f, 0.5f));
			bou.MoveToward((Vector2)transform.position + KeyStone.BouOffset);
			yield return new WaitWhile(bou.IsMoving);

			PickedUp(bou);
			yield return new WaitWhile(IsFading);

			// Waits only when a message is still on screen, so the second line does not cut the
			// first one off.
			if (dialog.DisplayingMessage) {
				yield return dialog.WaitUntilNextDialog();
			}

			dialog.BouSays("Level S 2-G4 D2", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 1.0f, 0.5f, 0.5f));
			bou.FollowPlayer();

			Destroy(gameObject);
		}
	}
}
