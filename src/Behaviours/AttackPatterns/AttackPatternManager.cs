/*
 * Specializes the generic pattern manager for attack patterns and their pool.
 */
namespace Priravia.Behaviours.AttackPatterns
{
	public class AttackPatternManager : AbstractPatternManager<AttackPatternManager, AttackPatternPool, AttackPattern>
	{
	}
}
