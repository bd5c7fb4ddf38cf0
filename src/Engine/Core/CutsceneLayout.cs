/*
 * A layout that plays a level's cutscene and then opens that level. Its name, numbers and coop
 * flag are all read through the Level passed to the constructor, so that Level must not be null.
 */
using Priravia.Engine.Save;
using Priravia.Engine.Tools;

namespace Priravia.Engine.Core
{
    public class CutsceneLayout : GameStartedLayout
    {
        public Level Level { get; private set; }
        
        public override string LayoutName
        {
            get
            {
                // For example, a Level with StoryString "A", WorldNo 2 and LevelName "3" gives
                // "Cutscene A 2-3".
                return "Cutscene " + StoryString + " " + WorldNo + "-" + LevelNo;
            }
        }
        public string LevelNo
        {
            get
            {
                return Level.LevelName;
            }
        }
        public int WorldNo
        {
            get
            {
                return Level.WorldNo;
            }
        }
        public override bool Coop
        {
            get
            {
                return Level.Coop;
            }
        }
        public string StoryString
        {
            get
            {
                return Level.StoryString;
            }
        }

        // -----------------------------------------------------------------------------

        public CutsceneLayout(Level level)
        {
            this.Level = level;
        }

        protected override bool ShouldPlayCutscene()
        {
            return true;
        }

        protected sealed override void OnCutsceneComplete()
        {
            // Finishing the cutscene and skipping it both lead to the same level.
            Singleton<GameEngine>.Instance.GoToLayout(Level);
        }

        public override void RestartLevelPressed()
        {
            // The restart shortcut acts as a skip: it plays the skip sound and goes straight to
            // the level.
            Fabric.EventManager.Instance.PostEvent("Sfx/Menu/Skip");
            Singleton<GameEngine>.Instance.GoToLayout(Level);
        }

        public override void ContinuePressed()
        {
            // Reacts only while the game is paused, and then goes through PausePressed.
            if (Singleton<GameEngine>.Instance.Pause)
            {
                Fabric.EventManager.Instance.PostEvent("Sfx/Menu/Click");
                PausePressed();
            }
        }
    }
}
