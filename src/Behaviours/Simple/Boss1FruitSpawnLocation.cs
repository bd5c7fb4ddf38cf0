/*
 * Marker component whose awakened instances are kept in ListedBehaviour's static list.
 */
using Priravia.Behaviours.Simple;

namespace Priravia.Behaviours.Simple
{
	public class Boss1FruitSpawnLocation : ListedBehaviour<Boss1FruitSpawnLocation> { }
}
