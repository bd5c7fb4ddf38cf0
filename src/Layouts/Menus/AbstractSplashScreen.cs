/*
 * A base for splash screens. It waits until the layout is visible, runs the subclass setup, then
 * goes to the subclass's next layout after WaitTime or as soon as any key is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using Priravia.Timers;
using UnityEngine;

namespace Priravia.Layouts.Menus
{
    public abstract class AbstractSplashScreen : MenuLayout
    {
        private bool goNow = false;
        
        protected AbstractSplashScreen(string name) : base(name)
        {
        }
        protected sealed override void Do1_InitLayout()
        {
            // The script runs on the engine's coroutine host, not on this layout.
            GameEngine.Instance.StartCoroutine(Script());
        }

        private IEnumerator<object> Script()
        {
            yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

            Do2_InitLayout();

            Timer timer = new NormalTimer(WaitTime());
            timer.Start();
            // goNow is checked every frame, so a key press ends the wait before the timer
            // finishes.
            yield return new WaitUntil(() => goNow || timer.IsDone());
            GameEngine.Instance.GoToLayout(NextLayout());
            
            // Only an early exit triggered by a key press starts the half-second fader-layer fade.
            if (goNow)
            {
                LayoutFader.Instance.FadeInLayer(0.5f);
            }
        }
        protected abstract float WaitTime();
        protected abstract Layout NextLayout();
        protected virtual void Do2_InitLayout()
        {
        }
        public sealed override void AnyKeyPressed()
        {
            goNow = true;
        }
    }
}
