/*
 * Marks a level as a boss level by overriding IsBossLevel to return true. The two constructors
 * pass either an array of previous-level links or a single link straight to the matching base
 * constructor.
 */
using Priravia.Behaviours;
using Priravia.Engine.Core;

namespace Priravia.Layouts.Levels
{
    // Level depicted by a boss
	public class BossLevel : Level
	{
		public BossLevel(World world, string levelName, LevelLink2D[] prevLevels,
			SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings, bool isAvailableInMenu = true)
			: base(world, levelName, prevLevels, soundSettings, isIncludedInDemo, scoreSettings, isAvailableInMenu)
		{
		}
		public BossLevel(World world, string levelName, LevelLink2D prevLevel1,
			SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings, bool isAvailableInMenu = true)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, isAvailableInMenu)
		{
		}
		/// <summary>
		/// Sealed, so derived levels cannot change the answer.
		/// </summary>
		public sealed override bool IsBossLevel
		{
			get
			{
				return true;
			}
		}
	}
}
