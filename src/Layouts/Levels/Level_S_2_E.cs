/*
 * Opens this level's gate from saved progress. Layout init reads whether levels F4 and G4 of this
 * world are complete and inserts the matching key stones. The cutscene picks one of four Bou
 * scripts from those two flags, and only when both are set does it open the gate. gateOpened,
 * shared by the cutscene, the restart path and PortalOpen, keeps portals from index 2 up closed
 * until then.
 */
using Priravia.Behaviours;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using Priravia.Engine.Save;
using System.Collections.Generic;
using UnityEngine;


namespace Priravia.Layouts.Levels
{
	public class Level_S_2_E : Level
	{

		private const string GATE_TAG = "gate";

		private bool gateOpened;
		private bool scholarStonePlaced;
		private bool warriorStonePlaced;


		public Level_S_2_E(World world, string levelName, LevelLink2D prevLevel1, LevelLink2D prevLevel2, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, prevLevel2, soundSettings, isIncludedInDemo, scoreSettings, true)
		{
		}


		protected sealed override void Do3_InitLayout()
		{
			gateOpened = false;

			// Progress is looked up by save slot, story and world, and each level entry is split
			// by hardcore mode. A level finished only in the other mode therefore counts as not
			// complete here.
			WorldData worlData = ProgressData.Instance[GameEngine.Instance.SaveSlot][StoryIndex][WorldNo];
			scholarStonePlaced = worlData["F4"][GameEngine.Instance.HardcoreMode].complete;
			warriorStonePlaced = worlData["G4"][GameEngine.Instance.HardcoreMode].complete;

			if (scholarStonePlaced)
			{
				ScholarStoneSlot.Instance.InsertKeyStone();
			}

			if (warriorStonePlaced)
			{
				WarriorStoneSlot.Instance.InsertKeyStone();
			}
		}

		protected sealed override IEnumerable<object> CutsceneScript()
		{
			DialogText dialog = DialogText.Instance;
			Bou bou = SingletonMainBehaviourModule<Bou>.Instance;
			LayerFader faderC = Layout.CreateGameObject(LAYER_FADER_PREFAB).GetComponent<LayerFader>();
			faderC.SetLayer("Cutscene Fade C");
			faderC.SetAlpha(0.5f);

			dialog.VerticalVarActive = true;

			yield return new WaitForEndOfFrame();

			DialogText skipMessage = Layout.GetSkipMessage();

			if (scholarStonePlaced && warriorStonePlaced)
			{
				bou.MoveToward(BouPosition.SafeGet(2));
				yield return new WaitWhile(bou.IsMoving);

				bou.TurnRight();
				dialog.BouSays("Level S 2-E D6", DialogPosition.SafeGet(2), new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 2.5f, 0.5f));
				// The gate opens 1.5 seconds into the line, without waiting for the line to be
				// dismissed.
				yield return CutsceneTimer.WaitFor(1.5f);

				gateOpened = true;
				// gateOpened is set before UpdatePortals, so the refresh already sees indexes 2
				// and up as allowed.
				Portal.UpdatePortals();
				Triggerable.TriggerObjectsWithTags(GATE_TAG);
				MainCamera.Instance.Shake(2, 2, false);
				
				// The line may already have been dismissed during the timer, so the script waits
				// only if it is still shown.
				if (dialog.DisplayingMessage)
				{
					yield return dialog.WaitUntilNextDialog();
				}
			}
			else if (scholarStonePlaced)
			{
				bou.MoveToward(BouPosition.SafeGet(0));
				yield return new WaitWhile(bou.IsMoving);

				dialog.BouSays("Level S 2-E D4", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 2.5f, 0.5f));
				yield return dialog.WaitUntilNextDialog();
			}
			else if (warriorStonePlaced)
			{
				bou.MoveToward(BouPosition.SafeGet(1));
				yield return new WaitWhile(bou.IsMoving);

				dialog.BouSays("Level S 2-E D5", DialogPosition.SafeGet(1), new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 2.5f, 0.5f));
				yield return dialog.WaitUntilNextDialog();
			}
			else
			{
				// Neither stone is placed, so Bou visits all three positions with one line at
				// each.
				bou.MoveToward(BouPosition.SafeGet(0));
				yield return new WaitWhile(bou.IsMoving);

				dialog.BouSays("Level S 2-E D1", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 1.5f, 0.5f));
				yield return dialog.WaitUntilNextDialog();

				bou.MoveToward(BouPosition.SafeGet(1));
				yield return new WaitWhile(bou.IsMoving);

				dialog.BouSays("Level S 2-E D2", DialogPosition.SafeGet(1), new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 1.5f, 0.5f));
				yield return dialog.WaitUntilNextDialog();

				bou.MoveToward(BouPosition.SafeGet(2));
				yield return new WaitWhile(bou.IsMoving);

				dialog.BouSays("Level S 2-E D3", DialogPosition.SafeGet(2), new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 2.5f, 0.5f));
				yield return dialog.WaitUntilNextDialog();
			}
			

			// Every branch ends here: Bou returns to following the player, and the
			// half-transparent fade layer and the skip message fade out.
			bou.FollowPlayer();
			faderC.FadeOutLayer(1f, 0);
			skipMessage.FadeOut(0.5f);

			yield break;
		}

		protected sealed override IEnumerable<object> OnLayoutRestarted()
		{
			// A restart restores the opened gate without the dialog or camera shake, triggering
			// the tagged objects instantly.
			if (scholarStonePlaced && warriorStonePlaced)
			{
				gateOpened = true;
				Portal.UpdatePortals();
				Triggerable.TriggerObjectsWithTagsInstantly(GATE_TAG);
			}

			yield break;
		}

		public override bool PortalOpen(int index)
		{
			// Indexes 0 and 1 follow the base rule alone, while 2 and above also need the gate
			// open. For example, PortalOpen(2) is false while gateOpened is false, even if the
			// base allows it.
			return base.PortalOpen(index) && (gateOpened || index < 2);
		}

	}

}
