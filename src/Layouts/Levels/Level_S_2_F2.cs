/*
 * Unlocks the WhereIsExit achievement when the level's translating platform stops moving. The
 * first player must be inside the area marker keyed "Achievement" at that moment, and the platform
 * must report Moved. Init caches both objects and hooks the platform's StopMoving event; layout
 * end clears the cache.
 */
using System.Linq;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Platforms;
using Priravia.Engine.Core;


namespace Priravia.Layouts.Levels
{

	public class Level_S_2_F2 : Level
	{

		private AreaMarker areaMarker;
		private TranslatingObject platform;


		public Level_S_2_F2(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings, bool isAvailableInMenu = true) : 
			base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, isAvailableInMenu)
		{
		}


		protected sealed override void Do3_InitLayout()
		{
			areaMarker = MapedBehaviour<string, AreaMarker>.Get("Achievement");
			// Takes the first object tagged TranslatingObject, and First() throws if the layout
			// has none.
			platform = TagedObject.GetInstancesWhithTag("TranslatingObject").First().GetComponent<TranslatingObject>();
			platform.MoveTo.StopMoving += OnMechanismMoved;
		}

		protected sealed override void Do2_OnLayoutEnd()
		{
			// With these null, any later StopMoving callback makes OnMechanismMoved do nothing.
			areaMarker = null;
			platform = null;
		}


		private void OnMechanismMoved()
		{
			if (platform != null && areaMarker != null && areaMarker.Contains(Player.FirstPlayer()) && platform.Moved)
			{
				Achievement.WhereIsExit.Unlock();
			}
		}

	}

}
