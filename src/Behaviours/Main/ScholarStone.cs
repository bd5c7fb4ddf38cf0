/*
 * Runs a coroutine cutscene for this key stone. Bou speaks a first line while moving to the
 * stone's offset. Once the dialog advances and the move ends, Bou speaks again and is handed the
 * stone. Bou starts following the player only after the pickup fade ends.
 */
using System.Collections.Generic;
using UnityEngine;

using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Dialogs;

namespace Priravia.Behaviours.Main
{
    public class ScholarStone : KeyStone
    {
        protected sealed override IEnumerator<object> TriggerCutscene() {
            DialogText dialog = DialogText.Instance;
            Bou bou = SingletonMainBehaviourModule<Bou>.Instance;
            dialog.VerticalVarActive = true;
            dialog.BouSays("Level S 2-F4 D1", DialogPosition.SafeGet(0),
                new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 2.5f, 0.5f, 0.5f)
            );
            bou.MoveToward((Vector2)transform.position + BouOffset);

            yield return dialog.WaitUntilNextDialog();
            // The two waits run in sequence, so the second line starts only when the dialog has
            // advanced and Bou has arrived, whichever happens last.
            yield return new WaitWhile(bou.IsMoving);

            dialog.BouSays("Level S 2-F4 D2", DialogPosition.SafeGet(0),
                new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 2.5f, 0.5f, 0.5f)
            );
            PickedUp(bou);

            // We need to wait the end of the FadeOut event to enable the FollowPlayer behavior.
            yield return new WaitWhile(IsFading);
            
            bou.FollowPlayer();
            // The stone is destroyed only after Bou is set to follow, which is also after the fade
            // has finished.
            Destroy(gameObject);
        }

    }
}
