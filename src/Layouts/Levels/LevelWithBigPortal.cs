/*
 * Base for levels whose opening cutscene and restart depend on whether the last level in
 * PrevLevels is complete. When it is, the cutscene sets the normal ambiance and waits until the
 * layout fader reports the layout visible. It then triggers every object tagged World4Chain and
 * shakes the camera. A restart triggers those objects instantly, so their triggered state returns
 * without the effect playing again. When that level is not complete, the cutscene comes from
 * Do1_CutsceneScript, which yields nothing unless a subclass overrides it.
 */
using System.Collections.Generic;
using Priravia.Behaviours;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
    public class LevelWithBigPortal : Level
    {
        public LevelWithBigPortal(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings,
            bool isIncludedInDemo, LevelScoreSettings scoreSettings)
            : base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true)
        {
        }
        public LevelWithBigPortal(World world, string levelName, LevelLink2D prevLevel1, LevelLink2D prevLevel2, SoundSettings soundSettings,
            bool isIncludedInDemo, LevelScoreSettings scoreSettings)
            : base(world, levelName, prevLevel1, prevLevel2, soundSettings, isIncludedInDemo, scoreSettings, true)
        {
        }
        protected sealed override IEnumerable<object> CutsceneScript()
        {
            if (PrevLevels.LastElement().SaveData.complete)
            {
                Singleton<GameEngine>.Instance.CurrentAmbiance = NormalAmbiance;
                // The chain trigger and the camera shake wait until the fade-in has finished, so
                // they happen with the layout on screen.
                yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);
                Triggerable.TriggerObjectsWithTags("World4Chain");
                MainCamera.Instance.Shake(2f, 2f, false);
            }
            else
            {
                // Each instruction from the subclass hook is yielded unchanged, so the runner of
                // this coroutine steps through the subclass script as if it were its own.
                foreach (object instruction in Do1_CutsceneScript())
                {
                    yield return instruction;
                }
            }
            yield break;
        }
        protected virtual IEnumerable<object> Do1_CutsceneScript()
        {
            yield break;
        }
        protected sealed override IEnumerable<object> OnLayoutRestarted()
        {
            if (PrevLevels.LastElement().SaveData.complete)
            {
                Triggerable.TriggerObjectsWithTagsInstantly("World4Chain");
            }
            yield break;
        }
    }
}
