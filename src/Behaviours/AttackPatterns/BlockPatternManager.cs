/*
 * Adds a way to fade out the current block pattern; it does nothing when no pattern is active.
 */
namespace Priravia.Behaviours.AttackPatterns
{
	public class BlockPatternManager : AbstractPatternManager<BlockPatternManager, BlockPatternPool, BlockPattern>
	{
		public void DeactivateCurrentPattern()
		{
			if (HasActivePattern())
			{
				CurrentPattern.Deactivate();
			}
		}
	}
}
