/*
 * Holds the ordered levels of one numbered world in a story and answers progress queries over them
 * from per-level save data. The constructor registers the world with its story and takes its
 * number from the story's count, so worlds must be created in order. AddLevel indexes each level
 * by name and sorts it into star lists by its score settings, which the secret-star counts and
 * achievement checks then read.
 */
using Priravia.Engine.Control;
using Priravia.Engine.Platforms;
using Priravia.Engine.Tools;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Priravia.Engine.Core
{
	public class World
	{
		public IList<Level> Levels { get; private set; }

		public Story Story { get; private set; }

		public int WorldNo { get; private set; }

		public string ChapterName
		{
			get { return chapterName; }
		}

		public int LevelCount
		{
			get { return levels.Count; }
		}

		public bool Coop
		{
			get { return Story.Coop; }
		}

		public string StoryString
		{
			get { return Story.StoryString; }
		}

		public int StoryIndex
		{
			get { return Story.StoryIndex; }
		}

		public int MaxSecretStars
		{
			// Reads the engine's current HardcoreMode each time it is accessed.
			get { return GetMaxSecretStars(GameEngine.Instance.HardcoreMode); }
		}

		public int CurrentSecretStars
		{
			get { return GetCurrentSecretStars(GameEngine.Instance.HardcoreMode); }
		}

		public Level this[int index]
		{
			// Zero-based, unlike Story's one-based world indexer.
			get { return levels.ElementAt(index); }
		}

		public Level this[string levelName]
		{
			// Returns null for an unknown name rather than throwing.
			get
			{
				Level level = null;
				levelsByName.TryGetValue(levelName, out level);
				return level;
			}
		}

		private readonly string chapterName;
		private readonly List<Level> levels = new List<Level>();
		private readonly List<Level> levelsWithNormalStar = new List<Level>();
		private readonly List<Level> levelsWithHardcoreStar = new List<Level>();
		private readonly Dictionary<string, Level> levelsByName = new Dictionary<string, Level>();
		/// <summary>
		/// Maps a zone id to a localization key prefixed with LevelSelection.
		/// </summary>
		private readonly Dictionary<string, string> zones = new Dictionary<string, string>();

		public World(Story story)
		{
			Levels = levels.AsReadOnly();
			// Story must be set before AddWorld, which checks world.Story; WorldNo is read
			// afterwards, so the third world created gets 3 and the chapter key
			// LevelSelection.World3.
			Story = story;
			story.AddWorld(this);
			WorldNo = story.WorldCount;
			chapterName = "LevelSelection.World" + WorldNo;
		}

		public void RegisterZone(string id, string name)
		{
			// Dictionary.Add throws on a repeated id, and GetZoneName throws on an unknown one.
			zones.Add(id, "LevelSelection." + name);
		}

		public string GetZoneName(string id)
		{
			return zones[id];
		}

		public void AddLevel(Level level)
		{
			if (level.World.Equals(this) && !levels.Contains(level))
			{
				// Names must be unique within the world; a duplicate is logged and added to no
				// list.
				if (!levelsByName.ContainsKey(level.LevelName))
				{
					levels.Add(level);
					levelsByName.Add(level.LevelName, level);
					// A level can go into both star lists, one of them or neither.
					if (level.ScoreSettings.NormalSecretStar)
						levelsWithNormalStar.Add(level);
					if (level.ScoreSettings.HardcoreSecretStar)
						levelsWithHardcoreStar.Add(level);
				}
				else
					Debug.LogError("Level '" + level.LevelName + "' already exists in world '" + WorldNo + "'.");
			}
			else
				Debug.LogError("Couldn't add level '" + level.LevelName + "' to world '" + WorldNo + "'.");
		}

		public int GetMaxSecretStars(bool hardcore)
		{
			return hardcore ? levelsWithHardcoreStar.Count : levelsWithNormalStar.Count;
		}

		public int GetCurrentSecretStars(bool hardcore)
		{
			List<Level> starList = hardcore ? levelsWithHardcoreStar : levelsWithNormalStar;
			int count = 0;
			foreach (Level level in starList)
			{
				// Reads the save for the requested mode, matching the list.
				if (level.GetSaveData(hardcore).collectablePickedUp)
					++count;
			}
			return count;
		}

		public bool AllLevelsComplete()
		{
			foreach (Level level in levels)
			{
				// Levels not available in the menu are skipped; with none, the result is true.
				if (level.IsAvailableInMenu && !level.IsComplete())
					return false;
			}
			return true;
		}

		public bool AllTimeAttacksComplete()
		{
			return AllTimeAttacksComplete(GameEngine.Instance.HardcoreMode);
		}

		public bool AllTimeAttacksComplete(bool hardcore)
		{
			foreach (Level level in levels)
			{
				if (level.IsAvailableInMenu && !level.GetSaveData(hardcore).timeAttackComplete)
					return false;
			}
			return true;
		}

		public bool AllStars(bool hardcore)
		{
			// Compares collected to possible stars for one mode; a world with no star levels in
			// that mode counts as complete, since 0 == 0.
			return (GetCurrentSecretStars(hardcore) == GetMaxSecretStars(hardcore));
		}

		public void TimeAttackAchievement()
		{
			Achievement.TimeAttackCDW(Coop, GameEngine.Instance.HardcoreMode, WorldNo).Unlock(AllTimeAttacksComplete);
		}

		public void AllNormalStarsAchievement()
		{
			// Only for single-player in normal mode; the lambda reads HardcoreMode again at the
			// moment Unlock calls it.
			if (!Coop && !GameEngine.Instance.HardcoreMode)
				Achievement.AllStarsNW(WorldNo).Unlock(() => AllStars(GameEngine.Instance.HardcoreMode));
		}
	}
}
