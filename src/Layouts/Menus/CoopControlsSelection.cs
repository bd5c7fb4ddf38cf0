/*
 * A co-op controls selection menu that uses the main menu music. Back posts an exit sound through
 * Fabric's event manager and returns to story selection.
 */
using Fabric;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Layouts.Menus
{
    public class CoopControlsSelection : MenuLayout
    {
        public CoopControlsSelection() : base("CoopControlsSelection")
        {
        }

        public sealed override string Music => MAIN_MENU_MUSIC;
        
        public sealed override void BackPressed()
        {
            EventManager.Instance.PostEvent("Sfx/Menu/ExitStorySelection");
            GameEngine.Instance.GoToLayout(GameEngine.Instance.layoutStorySelection);
        }
    }
}
