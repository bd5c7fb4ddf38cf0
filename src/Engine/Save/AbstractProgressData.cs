/*
 * Base for progress saves: a typed Saveable over a ProgressContainer that exposes save slots by
 * index and forwards the IProgressData Save and Reset calls to its base.
 */
namespace Priravia.Engine.Save
{
	public abstract class AbstractProgressData<T> : Saveable<T, ProgressContainer>, IProgressData where T : AbstractProgressData<T>, new()
	{
		protected AbstractProgressData(string fileName) : base(fileName)
		{
		}

		bool IProgressData.Save()
		{
			return Save();
		}

		public SaveSlotData this[int saveSlotIndex] { get { return Container[saveSlotIndex]; } }
		void IProgressData.Reset() { Reset(); }
	}
}
