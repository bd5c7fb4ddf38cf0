/*
 * Splash screen that, when its layout initializes, fires the "Start" trigger on the animator of
 * the object tagged AnimatedSprite and posts a menu sound on that object. The base splash screen
 * then waits 4.5 seconds and moves on to the engine's Fabric logo layout.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

using UnityEngine;

namespace Priravia.Layouts.Menus
{
    public class DrabenorStudio : AbstractSplashScreen
    {
        private const string LOGO_ANIMATION_TRIGGER = "Start";

        public DrabenorStudio() : base("DrabenorStudio") { }

        protected sealed override void Do2_InitLayout()
        {
            // FindGameObjectWithTag returns null when no object carries the tag, so the scene must
            // contain a tagged logo for the next line to work.
            GameObject logo = GameObject.FindGameObjectWithTag("AnimatedSprite");
            logo.GetComponent<Animator>().SetTrigger(LOGO_ANIMATION_TRIGGER);
            Fabric.EventManager.Instance.PostEvent("Sfx/Menu/DrabenorStudio", logo);
        }

        protected sealed override float WaitTime()
        {
            return 4.5f;
        }

        protected sealed override Layout NextLayout()
        {
            return Singleton<GameEngine>.Instance.layoutFabricLogo;
        }
    }
}
