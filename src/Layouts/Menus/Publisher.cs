/*
 * Splash screen shown for 1.5 seconds before the base splash screen moves on to the Fabric logo
 * layout.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Layouts.Menus
{
    public class Publisher : AbstractSplashScreen
    {
        public Publisher() : base("Publisher") { }

        protected sealed override float WaitTime()
        {
            return 1.5f;
        }

        protected sealed override Layout NextLayout()
        {
            return Singleton<GameEngine>.Instance.layoutFabricLogo;
        }
    }
}
