/*
 * Controls one scene-wide fade of the hidden blocks tied to runic rocks. Activate fades them in,
 * cancels any countdown and raises RunicRockActivated. StartTimer then begins a nine-second
 * countdown. When the countdown ends, the blocks fade out, every runic rock is reactivated and the
 * EventManager is told the blocks are hidden. The reset methods stop both the timer and the fade,
 * and jump straight to minimum or maximum opacity.
 */
using Fabric;
using Priravia.Behaviours.Fading;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Timers;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class HiddenBlocksFader : SingletonMainBehaviourModule<HiddenBlocksFader>
    {
        private const float FADE_OUT_TIMER = 9f;
        private Timer timer;
        private MaterialOpacityFade fade;

        // Event
        public event GameEngineAction RunicRockActivated;
        private void OnRunicRockActivated()
        {
            if (RunicRockActivated != null)
                RunicRockActivated();
        }

        protected override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do2_Awake()
        {
            fade = GetComponent<MaterialOpacityFade>();

            timer = CreateTimer(FADE_OUT_TIMER);

            RegisterSelfSound("Sfx/RunicRock");
        }

        public sealed override void Do1_FixedUpdate()
        {
            if (timer.IsDone())
            {
                fade.FadeOut();
                RunicRock.ActivateAll();
                EventManager.Instance.SetHiddenBlocks(false);
                EventManager.Instance.PostEvent("Sfx/RunicRock/Off", gameObject);
            }
        }

        public void ResetToMin()
        {
            timer.Stop();
            fade.StopFade(true);
            fade.SetCurrentValueToMin();
            EventManager.Instance.SetHiddenBlocks(false, 0f);
            // Only the reset to minimum also stops the RunicRock sound event.
            EventManager.Instance.PostEvent("Sfx/RunicRock", EventAction.StopSoundEvent, gameObject);
        }

        public void ResetToMax()
        {
            timer.Stop();
            fade.StopFade(true);
            fade.SetCurrentValueToMax();
            EventManager.Instance.SetHiddenBlocks(false, 0f);
        }

        public void Activate()
        {
            // With no countdown running this is a fresh activation and plays the On sound.
            // Otherwise the blocks are re-activated mid-countdown, and only the ticking sound is
            // silenced.
            if (!timer.Running)
                EventManager.Instance.PostEvent("Sfx/RunicRock/On", gameObject);
            else
                EventManager.Instance.PostEvent("Sfx/RunicRock/Timer", EventAction.StopSound, gameObject);

            fade.FadeIn();
            timer.Stop();

            EventManager.Instance.SetHiddenBlocks(true);

            // Listeners are told after the fade, timer and EventManager state are already updated.
            OnRunicRockActivated();
        }

        public void StartTimer()
        {
            EventManager.Instance.PostEvent("Sfx/RunicRock/Timer", gameObject);
            timer.Start();
        }
    }
}
