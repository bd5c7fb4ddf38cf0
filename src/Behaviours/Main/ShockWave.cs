/*
 * Activate grows the wave from its minimum size and blinks it in over the given duration, while
 * moving it to the serialized active layer. When its opacity fade out completes, it returns to the
 * layer it had at Awake. Subclasses add their own setup through Do2_Awake.
 */
using UnityEngine;

using Priravia.Behaviours.Fading;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// A wave that grows on the ground and blinks in, switching to an active layer while shown.
    /// </summary>
    
    public class ShockWave : MainBehaviourModule
    {
        [SerializeField]
        private Layer activeLayer;

        private SpriteOpacityFade opacityFade;
        private SizeFade sizeFade;

        private Layer inactiveLayer;

        protected override bool StartsActive() {
            return true;
        }

        protected sealed override void Do1_Awake() {
            sizeFade = GetComponent<SizeFade>();

            opacityFade = GetComponent<SpriteOpacityFade>();
            opacityFade.FadeOutComplete += OnOpacityFadeOutComplete;
            // The layer is captured at Awake, before any Activate, so the wave always returns to
            // its scene layer.
            inactiveLayer = (Layer)gameObject.layer;

            Do2_Awake();
        }

        protected virtual void Do2_Awake() { }

        public sealed override void Do1_Start() {
            sizeFade.SetCurrentValueToMin();
            opacityFade.SetCurrentValueToMin();
        }

        public void Activate(float duration) {
            // Resetting to the minimum means a re-activation while the wave is still visible
            // restarts it small and transparent.
            sizeFade.SetCurrentValueToMin();
            opacityFade.SetCurrentValueToMin();
            gameObject.layer = (int)activeLayer;

            sizeFade.FadeIn(duration);
            // Splits the duration into 20%, 60% and 20%. For 2 s that gives 0.4, 1.2 and 0.4 s,
            // while the size grows over the full 2 s.
            opacityFade.BlinkIn(duration * 0.2f, duration * 0.6f, duration * 0.2f);
        }

        private void OnOpacityFadeOutComplete() {
            gameObject.layer = (int)inactiveLayer;
        }
    }
}
