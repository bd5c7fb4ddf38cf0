/*
 * Controls one UI canvas layer through two fades on the same object: a CanvasGroupFade for overall
 * alpha and a UiImageColorFade for the background colour. Awake collects the Canvas and both
 * fades; every other method forwards to them. The overloads that take opacity limits write those
 * limits into the group fade permanently, so they also apply to later calls that take no limit.
 */
using UnityEngine;
using Priravia.Behaviours.Fading; // CanvasGroupFade, UiImageColorFade
using Priravia.Engine.Core; // GameEngineAction
using Priravia.Engine.Tools; // MonoBehaviourExtension

namespace Priravia.Behaviours.Simple
{
    /// <summary>
    /// Only one LayerFader per object, since each caches the single Canvas and fades found there.
    /// </summary>
    [DisallowMultipleComponent]
    public class LayerFader : MonoBehaviour
    {
        // Layer Alpha Fade
        public CanvasGroupFade GroupFade { get; private set; }

        // Layer Color Fade
        public UiImageColorFade ColorFade { get; private set; }

        // Canvas
        private Canvas canvas;


        /// <summary>
        /// Virtual so that subclasses can add setup; they must call the base to fill the fade
        /// properties.
        /// </summary>
        protected virtual void Awake()
        {
            canvas = GetComponent<Canvas>();
            GroupFade = GetComponent<CanvasGroupFade>();
            ColorFade = GetComponent<UiImageColorFade>();
        }

        #region Layer Handling

        public void UpdateCamera()
        {
            // Points the canvas at the current main camera, which is needed again whenever the
            // main camera object changes.
            canvas.worldCamera = SingletonBehaviour<MainCamera>.Instance.TheCamera;
        }

        public void SetLayer(string layerName)
        {
            // Refreshing the camera first makes the new sorting layer render with the current
            // camera.
            UpdateCamera();
            canvas.sortingLayerName = layerName;
        }

        #endregion // Layer Handling

        #region Layer Alpha Fade

        public void SetInvisible()
        {
            GroupFade.SetCurrentValueToMin();
        }

        public void SetVisible()
        {
            GroupFade.SetCurrentValueToMax();
        }

        public void SetAlpha(float alpha)
        {
            GroupFade.SetAlpha(alpha);
        }

        public void FadeOutLayerNextFrame(float fadeOutTime)
        {
            // Starts the fade one frame later, which lets work queued for this frame run before
            // the fade begins.
            this.ExecuteNextFrame(() => FadeOutLayer(fadeOutTime));
        }

        public void FadeOutLayer(float fadeOutTime)
        {
            GroupFade.FadeOut(fadeOutTime);
        }

        public void FadeInLayer(float fadeInTime)
        {
            GroupFade.FadeIn(fadeInTime);
        }

        public void FadeOutLayer(float fadeOutTime, float minOpacity)
        {
            // The new minimum stays set: a later FadeOutLayer(time) fades to this opacity, not the
            // earlier one.
            GroupFade.MinValue = minOpacity;
            GroupFade.FadeOut(fadeOutTime);
        }

        public void FadeInLayer(float fadeInTime, float maxOpacity)
        {
            // The new maximum stays set and also applies to later FadeInLayer(time) calls.
            GroupFade.MaxValue = maxOpacity;
            GroupFade.FadeIn(fadeInTime);
        }

        public void BlinkInLayer(float fadeInTime, float waitTime, float fadeOutTime)
        {
            GroupFade.BlinkIn(fadeInTime, waitTime, fadeOutTime);
        }

        public void BlinkOutLayer(float fadeOutTime, float waitTime, float fadeInTime)
        {
            GroupFade.BlinkOut(fadeOutTime, waitTime, fadeInTime);
        }

        public void BlinkInLayer(float fadeInTime, float waitTime, float fadeOutTime, float maxOpacity, float minOpacity)
        {
            // The opacity arguments here come as max then min; the BlinkOutLayer overload takes
            // min then max.
            GroupFade.MaxValue = maxOpacity;
            GroupFade.MinValue = minOpacity;
            GroupFade.BlinkIn(fadeInTime, waitTime, fadeOutTime);
        }

        public void BlinkOutLayer(float fadeOutTime, float waitTime, float fadeInTime, float minOpacity, float maxOpacity)
        {
            GroupFade.MinValue = minOpacity;
            GroupFade.MaxValue = maxOpacity;
            GroupFade.BlinkOut(fadeOutTime, waitTime, fadeInTime);
        }

        #endregion // Layer Alpha Fade

        #region Background Color Fade

        public void FadeToBlack(float fadeOutTime)
        {
            // Black and white correspond to the colour fade's minimum and maximum, so these
            // methods fade or snap to whatever those bounds hold.
            ColorFade.FadeOut(fadeOutTime);
        }

        public void FadeToWhite(float fadeInTime)
        {
            ColorFade.FadeIn(fadeInTime);
        }

        public void SetColorToBlack()
        {
            ColorFade.SetCurrentValueToMin();
        }

        public void SetColorToWhite()
        {
            ColorFade.SetCurrentValueToMax();
        }

        public void SetColor(Color color)
        {
            // Sets the colour directly without changing the fade bounds.
            ColorFade.CurrentValue = color;
        }

        #endregion // Background Color Fade

        #region General Handling

        public bool IsFading()
        {
            // True while either the alpha fade or the colour fade is running.
            return GroupFade.IsFading() || ColorFade.IsFading();
        }

        #endregion // General Handling

    } // LayerFader

} // namespace Priravia.Behaviours.Simple
