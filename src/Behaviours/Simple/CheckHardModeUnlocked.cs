/*
 * Keeps its object active only when the unlocked flag of the first level's save data, fetched with
 * true from the story chosen by multiplayer, is set.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Simple {
	public class CheckHardModeUnlocked : CheckConditionToEnable
	{
		[SerializeField] private bool multiplayer;

		protected override bool Check()
		{
			return GameEngine.Instance.GetStory(multiplayer).FirstLevel().GetSaveData(true).unlocked;
		}
	}

}
