/*
 * Specializes the generic pattern pool to hold attack patterns.
 */
namespace Priravia.Behaviours.AttackPatterns
{
	public class AttackPatternPool : AbstractPatternPool<AttackPattern>
	{
	}
}
