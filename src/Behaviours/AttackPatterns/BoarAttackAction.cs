/*
 * Runs one boar step. Charge triggers the monster's charge and returns at once, while
 * WaitReachGround yields until the monster reports being on the ground.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Priravia.Behaviours.Main;

namespace Priravia.Behaviours.AttackPatterns
{
	[Serializable]
	public class BoarAttackAction : MonsterAttackAction<BoarAttack, BoarAttackAction, Boar>
	{
		[SerializeField] private ActionType type = ActionType.Charge;

		public override IEnumerable<object> Execute(BoarAttack element)
		{
			switch (type)
			{
				case ActionType.Charge:
					element.Monster.Charge();
					break;
				case ActionType.WaitReachGround:
					// WaitUntil makes the coroutine runner check the condition each frame.
					yield return new WaitUntil(element.Monster.IsOnGround);
					break;
				default:
					break;
			}
		}
		private enum ActionType
		{
			Charge,
			WaitReachGround,
		}
	}
}
