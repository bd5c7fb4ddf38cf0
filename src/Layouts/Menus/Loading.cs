/*
 * First splash screen, which waits only a tenth of a second before the base splash screen moves on
 * to the Drabenor studio screen.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Layouts.Menus
{
    public class Loading : AbstractSplashScreen
    {
        public Loading() : base("Loading") { }

        protected sealed override float WaitTime()
        {
            return 0.1f;
        }

        protected sealed override Layout NextLayout()
        {
            return Singleton<GameEngine>.Instance.layoutDrabenorStudio;
        }
    }
}
