/*
 * A level with an empty array of previous-level links. Each time the layout restarts, it starts a
 * coroutine that shows the how-to-play tip and fades it out once the portal is reached.
 */
using System.Collections.Generic;
using Priravia.Behaviours;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
	public class FirstLevel: Level
	{
		public FirstLevel(World world, string levelName, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, new LevelLink2D[0], soundSettings, isIncludedInDemo, scoreSettings, true)
		{
		}

		protected sealed override IEnumerable<object> OnLayoutRestarted()
		{
			Layout.StartCoroutine(DisplayHowToJumpMessage());
			yield break;
		}
		protected IEnumerator<object> DisplayHowToJumpMessage()
		{
			var jumpMessage = Layout.GetSpecialDialog("Tips.HowToPlay", DialogPosition.SafeGet(0));

			// WaitUntil checks the state every frame, so the tip stays up until LevelState becomes
			// PortalReached.
			yield return new WaitUntil(() => { return LevelState == LevelState.PortalReached; });

			jumpMessage.FadeOut();
		}
	}
}
