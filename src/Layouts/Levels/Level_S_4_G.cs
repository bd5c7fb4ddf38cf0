/*
 * Final story boss level driven by Boss4bManager, remembering the stage reached across restarts.
 * Each completed stage stores the manager's stage number and saves the level timer. Init passes
 * that stage back to the manager, after resetting it to 0 on an entry that is not a restart.
 * Cutscene, restart, cutscene completion and level start forward to the manager, which also
 * decides whether a restart is allowed.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Layouts.Levels
{
    public class Level_S_4_G : BossLevel
    {
        /// <summary>
        /// Last stage the manager reported complete; it survives layout restarts, so init can
        /// resume the fight from there.
        /// </summary>
        private int stage;

        public Level_S_4_G(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true)
		{
        }
        public sealed override bool IsLastLevelOfStory
        {
            get
            {
                return true;
            }
        }
        public override string NormalMusic
        {
            get
            {
                // After a restart the current music carries on; on first entry the normal phase
                // has no music.
                return Singleton<GameEngine>.Instance.LayoutRestarted? Singleton<GameEngine>.Instance.CurrentMusic : null;
            }
        }
        public override string NormalAmbiance
        {
            get
            {
                // Ambiance is suppressed only on a restart while music is playing.
                return Singleton<GameEngine>.Instance.LayoutRestarted && Singleton<GameEngine>.Instance.CurrentMusic != null ? null : base.NormalAmbiance;
            }
        }
        protected sealed override void Do3_InitLayout()
        {
            SingletonMainBehaviourModule<Boss4bManager>.Instance.StageComplete += OnStageComplete;
            SingletonMainBehaviourModule<Boss4bManager>.Instance.PortalReached += PortalReached;

            // Example: stage 2 is completed, then the layout restarts, so stage stays 2 and
            // InitLayout(2) is called; entering the level anew passes 0.
            if(!Singleton<GameEngine>.Instance.LayoutRestarted)
            {
                stage = 0;
            }

            SingletonMainBehaviourModule<Boss4bManager>.Instance.InitLayout(stage);
        }
        protected sealed override System.Collections.Generic.IEnumerable<object> CutsceneScript()
        {
            return SingletonMainBehaviourModule<Boss4bManager>.Instance.CutsceneScript();
        }
        protected sealed override System.Collections.Generic.IEnumerable<object> OnLayoutRestarted()
        {
            return SingletonMainBehaviourModule<Boss4bManager>.Instance.OnLayoutRestarted();
        }
        protected sealed override void Do1_OnCutsceneComplete()
        {
            SingletonMainBehaviourModule<Boss4bManager>.Instance.OnCutsceneComplete();
        }
        protected sealed override void OnLevelStarted()
        {
            SingletonMainBehaviourModule<Boss4bManager>.Instance.OnLevelStarted();
        }
        private void OnStageComplete()
        {
            stage = SingletonMainBehaviourModule<Boss4bManager>.Instance.Stage;
            // The timer is saved at the same moment as the stage, so a restart resumes both from
            // the completed stage.
            LevelTimer.SaveTimeSinceStarted();
        }
        protected sealed override bool LevelRestartAuthorized()
        {
            return Boss4bManager.Instance.LevelRestartAuthorized;
        }
    }
}
