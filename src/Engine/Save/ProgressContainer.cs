/*
 * Top-level progress save holding the list of save slots. A new container starts with one slot,
 * and the whole list is serialized under "saveSlots".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Priravia.Engine.Save
{
	[Serializable]
	public class ProgressContainer : SaveDataContainer
	{
		private List<SaveSlotData> saveSlots = new List<SaveSlotData>();

		public ProgressContainer()
		{
			saveSlots.Add(new SaveSlotData(this));
		}
		protected ProgressContainer(SerializationInfo info, StreamingContext context)
		{
			saveSlots = info.UnsafeGetValue<List<SaveSlotData>>("saveSlots");
		}

		/// <summary>
		/// An index outside the list throws from the List indexer.
		/// </summary>
		public SaveSlotData this[int saveSlotIndex] { get { return saveSlots[saveSlotIndex]; } }
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.SetValue("saveSlots", saveSlots);
		}
	}
}
