/*
 * Splash screen shown for 2.5 seconds before the base splash screen moves on to the main menu
 * layout.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Layouts.Menus
{
    public class Notes : AbstractSplashScreen
    {
        public Notes() : base("Notes") { }

        protected sealed override float WaitTime()
        {
            return 2.5f;
        }

        protected sealed override Layout NextLayout()
        {
            return Singleton<GameEngine>.Instance.layoutMainMenu;
        }
    }
}
