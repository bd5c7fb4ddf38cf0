/*
 * Big-portal level that adds an outer cutscene, which plays only under the rule in
 * PlayOuterCutscene.
 */
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Layouts.Cutscenes;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
    public class Level_S_4_A1 : LevelWithBigPortal
	{
        public Level_S_4_A1(World world, string levelName, LevelLink2D prevLevel1, LevelLink2D prevLevel2, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1,prevLevel2, soundSettings, isIncludedInDemo, scoreSettings)
		{
            OuterCutscene = new Cutscene_S_4_A1(this);
        }
        public sealed override bool PlayOuterCutscene()
        {
            // The cutscene plays when the last previous level is not complete. When that level is
            // complete, it plays only if the current layout is the first previous level, i.e. the
            // player arrives from there.
            return !PrevLevels.LastElement().SaveData.complete || Singleton<GameEngine>.Instance.CurrentLayout == PrevLevels.FirstElement();
        }
    }
}
