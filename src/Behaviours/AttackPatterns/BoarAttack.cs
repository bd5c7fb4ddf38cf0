/*
 * Binds the monster attack element to a boar monster and its action type.
 */
using Priravia.Behaviours.Main;

namespace Priravia.Behaviours.AttackPatterns
{
	public class BoarAttack : MonsterAttack<BoarAttack, BoarAttackAction, Boar>
	{
	}
}
