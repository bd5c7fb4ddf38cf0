/*
 * A bonus menu that plays the main menu music. Back first steps back through the canvas groups and
 * only goes to the main menu when that returns false.
 */
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Layouts.Menus
{
    public class Bonus : MenuLayout
    {
        public Bonus() : base("Bonus")
        {
        }

        public sealed override string Music => MAIN_MENU_MUSIC;
        
        public sealed override void BackPressed()
        {
            if (!CanvasGroupManager.GoBack())
            {
                GameEngine.Instance.GoToLayout(GameEngine.Instance.layoutMainMenu);
            }
        }
    }
}
