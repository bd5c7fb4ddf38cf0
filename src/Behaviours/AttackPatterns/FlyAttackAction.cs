/*
 * Fly action whose Execute yields nothing, so an element running it moves straight on to its next
 * action.
 */
using System.Collections.Generic;
using UnityEngine;
using Priravia.Behaviours.Main;

namespace Priravia.Behaviours.AttackPatterns
{
	public class FlyAttackAction : MonsterAttackAction<FlyAttack, FlyAttackAction, Fly>
	{
		[SerializeField] private ActionType type = ActionType.Fly;

		public override IEnumerable<object> Execute(FlyAttack element)
		{
			yield break;
		}
		private enum ActionType
		{
			Fly,
		}
	}
}
