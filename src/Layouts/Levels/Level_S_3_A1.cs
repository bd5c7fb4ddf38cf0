/*
 * Ties this level's gate to the number of completed torch levels, read on layout init. The
 * cutscene lights the last torch once the layout is visible and plays a Bou dialog for counts 0, 1
 * and 6. Only a count of 6 opens the gate, letting PortalOpen allow portal 1 and up. A restart
 * restores the same gate state without any dialog.
 */
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using System.Collections.Generic;
using UnityEngine;


namespace Priravia.Layouts.Levels
{
	public class Level_S_3_A1 : Level
	{

		private bool gateOpened;
		private int torchesActivated;


		public Level_S_3_A1(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true)
		{
		}

		protected sealed override void Do3_InitLayout()
		{
			gateOpened = false;
			// Read once per init; the cutscene, the restart path and ForceReturnToLevelSelection
			// all branch on this value.
			torchesActivated = LevelWithTorch.CompletedTorchLevelsCount();
			World3GateFlames.Instance.DeactivateTorches();
		}

		protected sealed override IEnumerable<object> CutsceneScript()
		{ 
			yield return new WaitForEndOfFrame();

			// Portal 1 starts hidden and is shown again only in the count-6 branch.
			Portal.Portals[1].HideInstantly();
			// Runs as a separate coroutine so the torch is lit even for counts 2 to 5, where no
			// dialog plays.
			Layout.StartCoroutine(ActivateLastTorch());

			if (torchesActivated == 0 || torchesActivated == 1 || torchesActivated == 6) 
			{
				DialogText dialog = DialogText.Instance;
				Bou bou = SingletonMainBehaviourModule<Bou>.Instance;

				dialog.VerticalVarActive = true;

				yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

				DialogText skipMessage = Layout.GetSkipMessage();

				bou.TurnRight();

				if (torchesActivated == 0) 
				{
					dialog.BouSays("Level S 3-A1 T0 D1", DialogPosition.SafeGet(0));
					yield return dialog.WaitUntilNextDialog();

					bou.MoveToward(BouPosition.SafeGet(0));
					yield return new WaitWhile(bou.IsMoving);

					dialog.BouSays("Level S 3-A1 T0 D2", DialogPosition.SafeGet(0));
					yield return dialog.WaitUntilNextDialog();

					dialog.BouSays("Level S 3-A1 T0 D3", DialogPosition.SafeGet(0));
					yield return dialog.WaitUntilNextDialog();

					bou.MoveToward(BouPosition.SafeGet(1));
					yield return new WaitWhile(bou.IsMoving);

					dialog.BouSays("Level S 3-A1 T0 D4", DialogPosition.SafeGet(0));
					yield return dialog.WaitUntilNextDialog();
				} 
				else if (torchesActivated == 1)
				{
					bou.MoveToward(BouPosition.SafeGet(0));
					yield return new WaitWhile(bou.IsMoving);

					dialog.BouSays("Level S 3-A1 T1 D1", DialogPosition.SafeGet(0));
					yield return dialog.WaitUntilNextDialog();

					dialog.BouSays("Level S 3-A1 T1 D2", DialogPosition.SafeGet(0));
					yield return dialog.WaitUntilNextDialog();
				}
				else
				{
					// gateOpened is set before UpdatePortals, so the refresh already treats portal
					// 1 as allowed.
					Portal.Portals[1].Show();
					gateOpened = true;
					Portal.UpdatePortals();

					dialog.BouSays("Level S 3-A1 T6 D1", DialogPosition.SafeGet(0));
					yield return dialog.WaitUntilNextDialog();

					bou.MoveToward(BouPosition.SafeGet(0));
					yield return new WaitWhile(bou.IsMoving);

					dialog.BouSays("Level S 3-A1 T6 D2", DialogPosition.SafeGet(0));
					yield return dialog.WaitUntilNextDialog();

					dialog.BouSays("Level S 3-A1 T6 D3", DialogPosition.SafeGet(0));
					yield return dialog.WaitUntilNextDialog();
				}
				
				bou.FollowPlayer();
				skipMessage.FadeOut(0.5f);
			}

			yield break;
		}

		protected sealed override IEnumerable<object> OnLayoutRestarted()
		{
			// On restart the last torch is activated at once with true, skipping the visibility
			// wait the cutscene uses.
			World3GateFlames.Instance.ActivateLastTorch(true);

			if (torchesActivated == 6) 
			{
				gateOpened = true;
				Portal.UpdatePortals();
			}
			else
			{
				Portal.Portals[1].HideInstantly();
			}

			yield break;
		}

		public sealed override bool PortalOpen(int index)
		{
			// Index 0 follows the base rule alone, while index 1 and above also need gateOpened.
			// For example, PortalOpen(1) is false for a count of 3.
			return base.PortalOpen(index) && (gateOpened || index < 1);
		}

		private IEnumerator<object> ActivateLastTorch()
		{
			yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

			World3GateFlames.Instance.ActivateLastTorch(false);
		}

		protected sealed override bool ForceReturnToLevelSelection()
		{
			// For example, leaving through portal 0 with a count of 2 forces a return to level
			// selection. With a count of 0, or through another portal, it does not.
			return ExitPortalIndex() == 0 && torchesActivated > 0;
		}

	}

}
