/*
 * Fades a scenery element's opacity in or out over fadeTime and waits for the fade to end, so a
 * pattern can change scenery visibility between other actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Engine.Core;

namespace Priravia.Behaviours.AttackPatterns
{
	[Serializable]
	public class SceneryAttackAction : AttackPatternAction<SceneryAttack, SceneryAttackAction>
	{
		[SerializeField] private ActionType type = ActionType.FadeIn;
		[SerializeField] private float fadeTime = 1f;

		public sealed override IEnumerable<object> Execute(SceneryAttack element)
		{
			// Any type other than FadeIn fades out.
			if (type == ActionType.FadeIn)
			{
				element.OpacityFade.FadeIn(fadeTime);
			}
			else
			{
				element.OpacityFade.FadeOut(fadeTime);
			}

			yield return new WaitWhile(element.OpacityFade.IsFading);
		}
		private enum ActionType
		{
			FadeIn,
			FadeOut,
		}
	}
}
