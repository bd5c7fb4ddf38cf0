/*
 * Adds a static Instance to the layer fader and tracks whether the layout shows through.
 * Completion of the group fade-out marks it visible; the start of a fade-in marks it hidden.
 */
using UnityEngine;
using Priravia.Engine.Core; // GameEngineAction

namespace Priravia.Behaviours.Simple
{
    public class LayoutFader : LayerFader
    {
        public static LayoutFader Instance { get; private set; }
        private bool layoutVisible = false;

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        /// <summary>
        /// Subscribes in Start, after Awake has filled GroupFade.
        /// </summary>
        protected void Start()
        {
            GroupFade.FadeInStart += OnFadeInStart;
            GroupFade.FadeOutComplete += OnFadeOutComplete;
        }

        protected void OnDestroy()
        {
            // Clears Instance without checking that it still refers to this object.
            Instance = null;
        }

        private void OnFadeOutComplete()
        {
            layoutVisible = true;
            SetColorToBlack(); // in case layout reveal was cancelled
        }

        private void OnFadeInStart()
        {
            layoutVisible = false;
        }

        public bool IsLayoutVisible()
        {
            return layoutVisible;
        }

    } // LayoutFader

} // Priravia.Behaviours.Simple
