/*
 * Specializes the generic pattern pool to hold block patterns.
 */
namespace Priravia.Behaviours.AttackPatterns
{
	public class BlockPatternPool : AbstractPatternPool<BlockPattern>
	{
	}
}
