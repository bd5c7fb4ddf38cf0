/*
 * Specialises KeyStoneSlot on its own type and adds no members.
 */
using Priravia.Layouts.Levels;

namespace Priravia.Behaviours.Simple {
	public class WarriorStoneSlot : KeyStoneSlot<WarriorStoneSlot> {}
}
