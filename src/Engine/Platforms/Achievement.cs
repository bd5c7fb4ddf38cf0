/*
 * Registry of platform achievements keyed by name. Fixed achievements are static fields; the
 * static constructor adds per-story, per-difficulty and per-world variants from format strings,
 * and the typed lookups rebuild those names from flags. Unlock checks an optional condition, marks
 * the achievement, reports it to the Platform singleton, then unlocks Perfectionist once every
 * other achievement is unlocked. CheckForUnlockedAchievements syncs the flags with what the
 * platform already reports.
 */
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Engine.Platforms
{
	public sealed class Achievement : IDictionaryValue<string>
	{
		public string Name { get; private set; }

		public bool Unlocked { get; private set; }

		private const string SINGLE = "S";
		private const string MULTI = "M";
		private const string NORMAL = "N";
		private const string HARDCORE = "H";
		private static readonly string[] STORIES = { SINGLE, MULTI };
		private static readonly string[] DIFFICULTIES = { NORMAL, HARDCORE };

		/// <summary>
		/// Declared before the static achievement fields, so it exists when their initializers run
		/// in textual order.
		/// </summary>
		private static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

		public static readonly Achievement AllStars = new Achievement("AllStars");
		public static readonly Achievement EyesClosed = new Achievement("EyesClosed");
		public static readonly Achievement TeamSpirit = new Achievement("TeamSpirit");
		public static readonly Achievement SoAreYouComing = new Achievement("SoAreYouComing");
		public static readonly Achievement TakeABreathe = new Achievement("TakeABreathe");
		public static readonly Achievement TheOtherRight = new Achievement("TheOtherRight");
		public static readonly Achievement TheCakeIsALie = new Achievement("TheCakeIsALie");
		public static readonly Achievement SlimesMustDie = new Achievement("SlimesMustDie");
		public static readonly Achievement WhereIsExit = new Achievement("WhereIsExit");
		public static readonly Achievement PraiseTheSun = new Achievement("PraiseTheSun");
		public static readonly Achievement NightmareBegins = new Achievement("NightmareBegins");
		public static readonly Achievement Minimalist = new Achievement("Minimalist");
		public static readonly Achievement Jump100 = new Achievement("Jump100");
		public static readonly Achievement FacadeRenovation = new Achievement("FacadeRenovation");
		public static readonly Achievement Perfectionist = new Achievement("Perfectionist");

		private const int MIN_WORLD = 1;
		private const int MAX_WORLD = 4;

		// Story (S)ingle or (M)ulti, Difficulty (N)ormal or (H)ardcore, World (1-4).
		private const string WORLD_COMPLETE_C_D_W = "WorldComplete{0}{1}{2}";
		private const string TIME_ATTACK_C_D_W = "TimeAttack{0}{1}{2}";

		// Coop (S)ingle or (M)ulti
		private const string TIME_ATTACK_C = "TimeAttack{0}";
		
		// Difficulty (N)ormal or (H)ardcore
		private const string EXPLORER_D = "Explorer{0}";
		private const string ALL_STARS_D = "AllStars{0}";

		// World (1-4)
		private const string ALL_STARS_N_W = "AllStarsN{0}";

		private Achievement(string name)
		{
			Name = name;
			// A repeated name is logged instead of registered, so the first instance keeps that
			// name.
			if (!achievements.ContainsKey(name))
				achievements.Add(this);
			else
				Debug.LogErrorFormat("There is already an achievement with name \"{0}\".", Name);
		}

		static Achievement()
		{
			// Generates 2 stories × 2 difficulties × 4 worlds × 2 = 32 world names, 2 story
			// time-attack names, 4 difficulty names and 4 AllStarsN world names: 42 in all.
			foreach (string story in STORIES)
			{
				foreach (string difficulty in DIFFICULTIES)
				{
					for (int world = MIN_WORLD; world <= MAX_WORLD; world++)
					{
						new Achievement(string.Format(WORLD_COMPLETE_C_D_W, story, difficulty, world));
						new Achievement(string.Format(TIME_ATTACK_C_D_W, story, difficulty, world));
					}
				}
				new Achievement(string.Format(TIME_ATTACK_C, story));
			}
			foreach (string difficulty in DIFFICULTIES)
			{
				new Achievement(string.Format(EXPLORER_D, difficulty));
				new Achievement(string.Format(ALL_STARS_D, difficulty));
			}
			for (int world = MIN_WORLD; world <= MAX_WORLD; world++)
			{
				new Achievement(string.Format(ALL_STARS_N_W, world));
			}
		}

		/// <summary>
		/// Returns null for an unknown name, unlike the typed lookups below, whose indexer throws.
		/// </summary>
		public static Achievement Get(string name)
		{
			Achievement result = null;
			achievements.TryGetValue(name, out result);
			return result;
		}

		public static Achievement WorldCompleteCDW(bool coop, bool hardcore, int index)
		{
			// For example coop, normal, world 2 gives WorldCompleteMN2; a world outside 1 to 4 has
			// no entry and throws.
			return achievements[string.Format(WORLD_COMPLETE_C_D_W, coop ? MULTI : SINGLE, hardcore ? HARDCORE : NORMAL, index)];
		}

		public static Achievement TimeAttackCDW(bool coop, bool hardcore, int index)
		{
			return achievements[string.Format(TIME_ATTACK_C_D_W, coop ? MULTI : SINGLE, hardcore ? HARDCORE : NORMAL, index)];
		}

		public static Achievement TimeAttackC(bool coop)
		{
			return achievements[string.Format(TIME_ATTACK_C, coop ? MULTI : SINGLE)];
		}

		public static Achievement ExplorerD(bool hardcore)
		{
			return achievements[string.Format(EXPLORER_D, hardcore ? HARDCORE : NORMAL)];
		}

		public static Achievement AllStarsD(bool hardcore)
		{
			return achievements[string.Format(ALL_STARS_D, hardcore ? HARDCORE : NORMAL)];
		}

		public static Achievement AllStarsNW(int index)
		{
			return achievements[string.Format(ALL_STARS_N_W, index)];
		}

		public static void CheckForUnlockedAchievements()
		{
			foreach (Achievement achievement in achievements.Values)
				achievement.CheckIfAlreadyUnlocked();
		}

		private static void TryUnlockPerfectionist()
		{
			foreach (Achievement achievement in achievements.Values)
			{
				// Any locked achievement other than Perfectionist stops the check.
				if (!achievement.Unlocked && achievement != Perfectionist)
					return;
			}
			Perfectionist.Unlock();
		}

		public string GetKey()
		{
			return Name;
		}

		public sealed override string ToString()
		{
			return Name;
		}

		public void CheckIfAlreadyUnlocked()
		{
			// Only syncs the local flag; it neither reports to the platform nor checks
			// Perfectionist.
			if (!Unlocked && Platform.Instance.IsAchievementAlreadyUnlocked(this))
				Unlocked = true;
		}

		public void Unlock(GameEngineFunction<bool> condition = null)
		{
			if (!Unlocked)
			{
				// A null condition unlocks at once; the flag is set before reporting, so each
				// achievement is triggered only once.
				if (condition == null || condition())
				{
					Unlocked = true;
					Platform.Instance.TriggerAchievement(this);
					// Skipping the check for Perfectionist itself avoids a redundant pass after it
					// unlocks.
					if (this != Perfectionist)
						TryUnlockPerfectionist();
				}
			}
		}
	}
}
