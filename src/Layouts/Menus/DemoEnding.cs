/*
 * A demo ending screen with the level selection ambiance. Back returns to level selection.
 */
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Layouts.Menus
{
    public class DemoEnding : MenuLayout 
    {
        public DemoEnding() : base("DemoEnding")
        {
        }

        public sealed override string Ambiance => LEVEL_SELECTION_AMBIANCE;
        
        public sealed override void BackPressed()
        {
            GameEngine.Instance.GoToLevelSelection();
        }
    }
}
