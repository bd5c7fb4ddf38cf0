/*
 * Groups the worlds of one campaign, single-player or coop, and answers whole-campaign questions
 * by asking each world in turn: whether all levels, secret stars or time attacks are done, and
 * which achievements that unlocks. Worlds register themselves through AddWorld from their own
 * constructor. Level-selection bounds are cached: MarkAsOutdated flags them and UpdateIfNeeded
 * recomputes them from every level that can be shown in the menu.
 */
using Priravia.Engine.Control;
using Priravia.Engine.Platforms;
using Priravia.Engine.Tools;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Priravia.Engine.Core
{
	public class Story
	{
		public IList<World> Worlds { get; private set; }

		public bool Coop { get; private set; }

		public string StoryString { get; private set; }

		public float MinLevelX { get; private set; }
		public float MaxLevelX { get; private set; }
		public float MinLevelY { get; private set; } // Level bounds used in LevelSelection.
		public float MaxLevelY { get; private set; }

		/// <summary>
		/// 0 for single-player and 1 for coop, in step with the S or M code in StoryString.
		/// </summary>
		public int StoryIndex
		{
			get { return Coop ? 1 : 0; }
		}

		public int WorldCount
		{
			get { return worlds.Count; }
		}

		public World this[int index]
		{
			// One-based: this[1] is the first world added, so 0 or anything above WorldCount makes
			// ElementAt throw.
			get { return worlds.ElementAt(index - 1); }
		}

		private const float CAMERA_MARGIN = 2f; // Margin used when calculating level bounds.

		private readonly List<World> worlds = new List<World>();

		/// <summary>
		/// Starts true so the first UpdateIfNeeded computes the bounds.
		/// </summary>
		private bool needComputeLevelSelectionBounds = true;
		private bool levelSelectionBoundsInitialized = false;

		public Story(bool coop)
		{
			Worlds = worlds.AsReadOnly();
			Coop = coop;
			StoryString = coop ? "M" : "S";
		}

		public void AddWorld(World world)
		{
			// Accepts only a world whose Story is this one, so World must set Story before
			// calling; repeats are ignored, which keeps WorldNo equal to the world's one-based
			// position.
			if (world.Story.Equals(this) && !worlds.Contains(world))
				worlds.Add(world);
		}

		public void MarkAsOutdated()
		{
			needComputeLevelSelectionBounds = true;
		}

		public void UpdateIfNeeded()
		{
			if (needComputeLevelSelectionBounds)
				ComputeLevelSelectionBounds();
		}

		private void ComputeLevelSelectionBounds()
		{
			// Reset so the first shown level seeds all four bounds instead of widening the old
			// ones.
			levelSelectionBoundsInitialized = false;
			foreach (World world in Worlds)
			{
				foreach (Level level in world.Levels)
				{
					if (level.CanDisplayInMenu())
						UpdateLevelSelectionBounds(level.Position);
				}
			}
			// Widens the box by the margin on each side, e.g. levels spanning x 0 to 10 give
			// MinLevelX -2 and MaxLevelX 12.
			MinLevelX -= CAMERA_MARGIN;
			MinLevelY -= CAMERA_MARGIN;
			MaxLevelX += CAMERA_MARGIN;
			MaxLevelY += CAMERA_MARGIN;
			needComputeLevelSelectionBounds = false;
		}

		private void UpdateLevelSelectionBounds(Vector2 newPosition)
		{
			if (levelSelectionBoundsInitialized)
			{
				// The else-if is enough because after seeding min never exceeds max, so one value
				// cannot be both below min and above max.
				if (newPosition.x < MinLevelX)
					MinLevelX = newPosition.x;
				else if (newPosition.x > MaxLevelX)
					MaxLevelX = newPosition.x;
				if (newPosition.y < MinLevelY)
					MinLevelY = newPosition.y;
				else if (newPosition.y > MaxLevelY)
					MaxLevelY = newPosition.y;
			}
			else
			{
				MinLevelX = newPosition.x;
				MaxLevelX = newPosition.x;
				MinLevelY = newPosition.y;
				MaxLevelY = newPosition.y;
				levelSelectionBoundsInitialized = true;
			}
		}

		public Level FirstLevel()
		{
			// World 1 through the one-based story indexer, then its level 0 through the zero-based
			// world indexer.
			return this[1][0];
		}

		public bool AllLevelsComplete()
		{
			foreach (World world in worlds)
			{
				if (!world.AllLevelsComplete())
					return false;
			}
			return true;
		}

		public bool AllStars(bool hardcore)
		{
			foreach (World world in worlds)
			{
				if (!world.AllStars(hardcore))
					return false;
			}
			return true;
		}

		public bool AllStars()
		{
			// True only when stars are complete in both the normal and hardcore saves.
			return AllStars(false) && AllStars(true);
		}

		public bool AllTimeAttacksComplete(bool hardcore)
		{
			foreach (World world in worlds)
			{
				if (!world.AllTimeAttacksComplete(hardcore))
					return false;
			}
			return true;
		}

		public bool AllTimeAttacksComplete()
		{
			return AllTimeAttacksComplete(false) && AllTimeAttacksComplete(true);
		}

		public void ExplorerDAchievement()
		{
			// Single-player only; the variant follows the engine's current HardcoreMode, and
			// AllLevelsComplete is passed as the unlock condition.
			if (!Coop)
				Achievement.ExplorerD(GameEngine.Instance.HardcoreMode).Unlock(AllLevelsComplete);
		}

		public void AllStarsDAchievement()
		{
			if (!Coop)
			{
				bool hardcore = GameEngine.Instance.HardcoreMode;
				Achievement.AllStarsD(hardcore).Unlock(() => AllStars(hardcore));
			}
		}

		public void AllStarsAchievement()
		{
			if (!Coop)
				Achievement.AllStars.Unlock(AllStars);
		}

		public void TimeAttackAchievement()
		{
			// Unlike the other achievement methods here, this also runs for coop, picking the S or
			// M variant.
			Achievement.TimeAttackC(Coop).Unlock(AllTimeAttacksComplete);
		}
	}
}
