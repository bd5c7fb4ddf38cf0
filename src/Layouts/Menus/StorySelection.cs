/*
 * Story selection menu that plays the main menu music. Back first steps back within its canvas
 * groups. When GoBack returns false, it plays an exit sound and returns to the main menu layout.
 */
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Layouts.Menus
{
    public class StorySelection : MenuLayout
    {
        public StorySelection() : base("StorySelection") { }

        public sealed override string Music
        {
            get
            {
                return MAIN_MENU_MUSIC;
            }
        }

        public sealed override void BackPressed()
        {
            if (!CanvasGroupManager.GoBack())
            {
                Fabric.EventManager.Instance.PostEvent("Sfx/Menu/ExitStorySelection");
                Singleton<GameEngine>.Instance.GoToLayout(Singleton<GameEngine>.Instance.layoutMainMenu);
            }
        }
    }
}
