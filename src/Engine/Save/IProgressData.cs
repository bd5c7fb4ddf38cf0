/*
 * Contract for stored progress: save slots by index, saving and resetting.
 */
namespace Priravia.Engine.Save
{
	public interface IProgressData
	{
		SaveSlotData this[int saveSlotIndex] { get; }
		bool Save();
		void Reset();
	}
}
