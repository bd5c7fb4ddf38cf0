/*
 * Splash screen shown for 1.5 seconds, as given by WaitTime, before the base splash screen moves
 * on to the engine's notes layout.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Layouts.Menus
{
    public class FabricLogo : AbstractSplashScreen
    {
        public FabricLogo() : base("FabricLogo") { }

        protected sealed override float WaitTime()
        {
            return 1.5f;
        }

        protected sealed override Layout NextLayout()
        {
            return Singleton<GameEngine>.Instance.layoutNotes;
        }
    }
}
