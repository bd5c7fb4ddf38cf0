/*
 * Slime action whose Execute yields nothing and ends at once, so the element moves straight on to
 * its next action.
 */
using System.Collections.Generic;
using UnityEngine;
using Priravia.Behaviours.Main;

namespace Priravia.Behaviours.AttackPatterns
{
	public class SlimeAttackAction : MonsterAttackAction<SlimeAttack, SlimeAttackAction, Slime>
	{
		[SerializeField] private ActionType type = ActionType.Slime;

		public override IEnumerable<object> Execute(SlimeAttack element)
		{
			yield break;
		}
		private enum ActionType
		{
			Slime,
		}
	}
}
