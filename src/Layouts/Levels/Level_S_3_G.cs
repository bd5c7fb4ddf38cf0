/*
 * Boss level that forwards almost all of its behaviour to the Boss3Manager singleton: layout init,
 * cutscene, restart, level start, portal state, layout end and skip. Layout init passes the index
 * of the previous layout within the next-level list. Layout end reports the exit portal only when
 * the level was completed. When the transition comes from this same level, the music and ambiance
 * properties keep what is currently playing. Restarting becomes a skip only in the final boss
 * stage.
 */
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Layouts.Levels
{
    public class Level_S_3_G : BossLevel
    {
        public Level_S_3_G(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings,true)
		{
		}
        public override string NormalMusic
        {
            get
            {
                // After a same-level transition the current music carries on; in any other case
                // this returns null, so the normal phase starts without its own music.
                return Singleton<GameEngine>.Instance.TransitionFromSameLevel() ? Singleton<GameEngine>.Instance.CurrentMusic : null;
            }
        }
        public override string NormalAmbiance
        {
            get
            {
                // Ambiance is silenced only when the transition comes from this level while music
                // is playing; in every other case the base ambiance is used.
                return Singleton<GameEngine>.Instance.TransitionFromSameLevel() && Singleton<GameEngine>.Instance.CurrentMusic != null ? null : base.NormalAmbiance;
            }
        }
        public override string CutsceneMusic
        {
            get
            {
                // The cutscene audio follows the same rule: after a same-level transition it keeps
                // the current track and ambiance, and otherwise it uses the base settings.
                return Singleton<GameEngine>.Instance.TransitionFromSameLevel() ? Singleton<GameEngine>.Instance.CurrentMusic : base.CutsceneMusic;
            }
        }
        public override string CutsceneAmbiance
        {
            get
            {
                return Singleton<GameEngine>.Instance.TransitionFromSameLevel() ? Singleton<GameEngine>.Instance.CurrentAmbiance : base.CutsceneAmbiance;
            }
        }
        protected sealed override void Do3_InitLayout()
        {
            SingletonMainBehaviourModule<Boss3Manager>.Instance.InitLayout(IndexOfPreviousLayoutInNextLevels());
        }
        protected sealed override void Do2_OnLayoutEnd()
        {
            if (LevelState == LevelState.LevelComplete)
            {
                Portal p = Player.PlayerAt(0).ExitPortal;
                // Sends -1 when the player ended the level without an exit portal.
                SingletonMainBehaviourModule<Boss3Manager>.Instance.OnLayoutEnd(p != null ? p.Index : -1);
            }
        }
        protected sealed override System.Collections.Generic.IEnumerable<object> CutsceneScript()
        {
            return SingletonMainBehaviourModule<Boss3Manager>.Instance.CutsceneScript();
        }
        protected sealed override System.Collections.Generic.IEnumerable<object> OnLayoutRestarted()
        {
            return SingletonMainBehaviourModule<Boss3Manager>.Instance.OnLayoutRestarted();
        }
        protected sealed override void OnLevelStarted()
        {
            SingletonMainBehaviourModule<Boss3Manager>.Instance.OnLevelStarted();
        }
        public sealed override bool PortalOpen(int index)
        {
            return SingletonMainBehaviourModule<Boss3Manager>.Instance.PortalOpen(index);
        }
        protected sealed override bool SkipInsteadOfRestart()
        {
            // A restart request becomes a skip only while the manager is in its Final stage.
            return SingletonMainBehaviourModule<Boss3Manager>.Instance.Stage == Boss3Stage.Final;
        }
        protected sealed override void Do1_Skip()
        {
            LayoutFader.Instance.SetColor(Boss3Manager.finalFadeColor);
            // A skip sets the fader to the manager's final colour and goes straight to the fourth
            // next level, NextLevels[3].
            Singleton<GameEngine>.Instance.GoToLayout(NextLevels[3]);
        }
    }
}
