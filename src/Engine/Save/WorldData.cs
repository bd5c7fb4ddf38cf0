/*
 * Saved progress for one world, built from a live World by making a LevelData for each of its
 * levels and keying them through TransformIntoDictionary. The serialization constructor and
 * GetObjectData use the same three names, "story", "worldNo" and "levels". RealWorld looks the
 * live World up again through the story by worldNo. MarkAsOutdated is passed up to StoryData,
 * which passes it to its save slot.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Engine.Save
{
	[Serializable]
	public class WorldData : ISerializable
	{
		private int worldNo;
		private Dictionary<string, LevelData> levels;

		/// <summary>
		/// Story is set first, so this WorldData already has it when each LevelData is built.
		/// </summary>
		public WorldData(StoryData story, World world)
		{
			Story = story;
			worldNo = world.WorldNo;
			List<LevelData> levelList = new List<LevelData>();
			foreach(Level level in world.Levels) {
				levelList.Add(new LevelData(this, level));
			}
			levels = levelList.TransformIntoDictionary<string, LevelData>();
		}
		/// <summary>
		/// The keys read here must match those written in GetObjectData.
		/// </summary>
		protected WorldData(SerializationInfo info, StreamingContext context)
		{
			Story = info.UnsafeGetValue<StoryData>("story");
			worldNo = info.UnsafeGetValue<int>("worldNo");
			levels = info.UnsafeGetValue<Dictionary<string, LevelData>>("levels");
		}

		public StoryData Story { get; private set; }
		public World RealWorld { get { return Story.RealStory[worldNo]; } }
		// Throws KeyNotFoundException for a level name that is not in this world.
		public LevelData this[string levelName] { get { return levels[levelName]; } }
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.SetValue("story", Story);
			info.SetValue("worldNo", worldNo);
			info.SetValue("levels", levels);
		}
		public void MarkAsOutdated() { Story.MarkAsOutdated(); }
	}
}
