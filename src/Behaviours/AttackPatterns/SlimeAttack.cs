/*
 * Binds the monster attack element to a slime monster and its action type.
 */
using UnityEngine;
using Priravia.Behaviours.Main;

namespace Priravia.Behaviours.AttackPatterns
{
	public class SlimeAttack : MonsterAttack<SlimeAttack, SlimeAttackAction, Slime>
	{
	}
}
