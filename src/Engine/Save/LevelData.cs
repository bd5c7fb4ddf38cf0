/*
 * Saved state of one level: its owning world, the level's name, and separate normal and hardcore
 * DifficultyData. It is serialized under string keys and keyed by level name.
 */
using System;
using System.Runtime.Serialization;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Engine.Save
{
	[Serializable()]
	public class LevelData : ISerializable, IDictionaryValue<string>
	{
		private string levelName;
		private DifficultyData normalData;
		private DifficultyData hardcoreData;

		/// <summary>
		/// Stores only the level's name, not the Level object, so the link is rebuilt by name
		/// lookup.
		/// </summary>
		public LevelData(WorldData world, Level level)
		{
			World = world;
			levelName = level.LevelName;
			normalData = new DifficultyData();
			hardcoreData = new DifficultyData();
		}
		protected LevelData(SerializationInfo info, StreamingContext context)
		{
			World = info.UnsafeGetValue<WorldData>("world");
			levelName = info.UnsafeGetValue<string>("levelName");
			normalData = info.TryGetValueOrNew<DifficultyData>("normalData");
			hardcoreData = info.TryGetValueOrNew<DifficultyData>("hardcoreData");
		}

		public WorldData World { get; private set; }
		/// <summary>
		/// Looks the live Level up by name through the world's RealWorld indexer on every call.
		/// </summary>
		public Level RealLevel { get { return World.RealWorld[levelName]; } }
		/// <summary>
		/// Passing true returns the hardcore data and false returns the normal data.
		/// </summary>
		public DifficultyData this[bool hardcore] { get { return hardcore ? hardcoreData : normalData; } }
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.SetValue("world", World);
			info.SetValue("levelName", levelName);
			info.SetValue("normalData", normalData);
			info.SetValue("hardcoreData", hardcoreData);
		}
		public string GetKey() { return levelName; }
		/// <summary>
		/// Passes the outdated mark up to the owning world.
		/// </summary>
		public void MarkAsOutdated() { World.MarkAsOutdated(); }
	}
}
