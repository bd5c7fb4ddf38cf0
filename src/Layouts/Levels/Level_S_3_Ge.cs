/*
 * Boss level part that forwards layout init, cutscene, restart, level start and skip to the
 * Boss3bManager singleton. The manager's RestartMode, together with the pause menu, decides
 * whether a restart request becomes a skip.
 */
using Priravia.Behaviours.Main;
using Priravia.Engine.Core;

namespace Priravia.Layouts.Levels
{
    public class Level_S_3_Ge : SoloBoss3PartLevel
    {
        public Level_S_3_Ge(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
            : base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings)
        {
        }
        protected sealed override void Do3_InitLayout()
        {
            SingletonMainBehaviourModule<Boss3bManager>.Instance.InitLayout();
        }
        protected sealed override System.Collections.Generic.IEnumerable<object> CutsceneScript()
        {
            return SingletonMainBehaviourModule<Boss3bManager>.Instance.CutsceneScript();
        } 
        protected sealed override System.Collections.Generic.IEnumerable<object> OnLayoutRestarted()
        {
            return SingletonMainBehaviourModule<Boss3bManager>.Instance.OnLayoutRestarted();
        }
        protected sealed override void OnLevelStarted()
        {
            SingletonMainBehaviourModule<Boss3bManager>.Instance.OnLevelStarted();
        }
        protected sealed override bool SkipInsteadOfRestart()
        {
            // A skip is chosen when the mode is Skip, or when the mode is None and the pause menu
            // is closed. With None and the pause menu open, or with any other mode, the layout
            // restarts normally.
            return SingletonMainBehaviourModule<Boss3bManager>.Instance.RestartMode == Boss3bManager.RestartType.Skip
                || (SingletonMainBehaviourModule<Boss3bManager>.Instance.RestartMode == Boss3bManager.RestartType.None && !IsPauseMenuOpened());
        }
        protected sealed override void Do1_Skip()
        {
            // The manager decides whether the skip actually takes place.
            SingletonMainBehaviourModule<Boss3bManager>.Instance.SkipIfPossible();
        }
    }
}
