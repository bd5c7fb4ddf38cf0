using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Engine.Save
{
	[Serializable]
	public class StoryData : ISerializable
	{
		private SaveSlotData saveSlot;
		private bool coop;
		private List<WorldData> worlds = new List<WorldData>();

		public StoryData(SaveSlotData saveSlot, Story story)
		{
			this.saveSlot = saveSlot;
			coop = story.Coop;
			foreach(World world in story.Worlds) {
				worlds.Add(new WorldData(this, world));
			}
			// A new save opens the story on its first level, in normal mode only.
			this[1][story.FirstLevel().LevelName][false].unlocked = true;
		}
		protected StoryData(SerializationInfo info, StreamingContext context)
		{
			saveSlot = info.UnsafeGetValue<SaveSlotData>("saveSlot");
			coop = info.UnsafeGetValue<bool>("coop");
			worlds = info.UnsafeGetValue<List<WorldData>>("worlds");
		}

		public Story RealStory { get { return Singleton<GameEngine>.Instance.GetStory(coop); } }
		// One-based like Story's indexer, so that a world's WorldNo can be passed directly.
		public WorldData this[int worldNo] { get { return worlds[worldNo - 1]; } }
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.SetValue("saveSlot", saveSlot);
			info.SetValue("coop", coop);
			info.SetValue("worlds", worlds);
		}
		public void MarkAsOutdated() { saveSlot.MarkAsOutdated(); }
	}
}
