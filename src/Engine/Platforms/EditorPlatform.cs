/*
 * Platform that logs each triggered achievement to the Unity console instead.
 */
using UnityEngine;

namespace Priravia.Engine.Platforms
{
	public class EditorPlatform : Platform
	{
		public sealed override void TriggerAchievement(Achievement achievement)
		{
			Debug.LogFormat("### Achievement Unlocked: {0} ###", achievement.Name);
		}
	}
}
