/*
 * Binds the monster attack element to a fly monster and its action type.
 */
using Priravia.Behaviours.Main;

namespace Priravia.Behaviours.AttackPatterns
{
	public class FlyAttack : MonsterAttack<FlyAttack, FlyAttackAction, Fly>
	{
	}
}
