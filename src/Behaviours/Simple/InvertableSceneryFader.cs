/*
 * Keeps the scenery material fade and the main camera's background colour fade in step. Every
 * fade, blink and reset is forwarded to both with identical timings. The material float bounds are
 * mirrored into the camera as greys interpolated between black and white. Awake fetches the
 * MaterialFloatSettingFade on the same object and snaps it to its minimum. The MainCamera
 * singleton must exist whenever a bound changes or a fade or reset is called.
 */
using UnityEngine;
using Priravia.Behaviours.Fading; // MaterialFloatSettingFade

namespace Priravia.Behaviours.Simple
{
    public class InvertableSceneryFader : SingletonBehaviour<InvertableSceneryFader>
    {
        #region Fading Utilities

        // Fade
        public MaterialFloatSettingFade Fade { get; private set; }

        public float MinValue
        {
            get { return Fade.MinValue; }
            set
            {
                Fade.MinValue = value;
                // Maps the float bound to a grey with alpha 1; for example, 0.25 becomes (0.25,
                // 0.25, 0.25, 1) as the camera's minimum colour.
                SingletonBehaviour<MainCamera>.Instance.BackgroundColorFade.MinValue = Color.Lerp(Color.black, Color.white, Fade.MinValue);
            }
        }

        public float MaxValue
        {
            get { return Fade.MaxValue; }
            set
            {
                Fade.MaxValue = value;
                // Same mapping as MinValue: 1 gives white and 0 gives black as the camera's
                // maximum colour.
                SingletonBehaviour<MainCamera>.Instance.BackgroundColorFade.MaxValue = Color.Lerp(Color.black, Color.white, Fade.MaxValue);
            }
        }

        #endregion // Fading Utilities
        #region SingletonBehaviour

        protected sealed override void Do1_Awake()
        {
            Fade = GetComponent<MaterialFloatSettingFade>();
            Fade.SetCurrentValueToMin();
        }

        #endregion // SingletonBehaviour

        #region Fading

        public void ResetToMin()
        {
            // The bounds are restored to 0 and 1 through the properties before snapping, so the
            // camera ends on pure black rather than on an earlier grey.
            MinValue = 0f;
            MaxValue = 1f;
            Fade.SetCurrentValueToMin();
            SingletonBehaviour<MainCamera>.Instance.BackgroundColorFade.SetCurrentValueToMin();
        }

        public void ResetToMax()
        {
            // Restoring the full range first means the snap to maximum lands on pure white for the
            // camera.
            MinValue = 0f;
            MaxValue = 1f;
            Fade.SetCurrentValueToMax();
            SingletonBehaviour<MainCamera>.Instance.BackgroundColorFade.SetCurrentValueToMax();
        }
        
        public void FadeIn(float fadeInTime)
        {
            Fade.FadeIn(fadeInTime);
            SingletonBehaviour<MainCamera>.Instance.BackgroundColorFade.FadeIn(fadeInTime);
        }

        public void FadeOut(float fadeOutTime)
        {
            Fade.FadeOut(fadeOutTime);
            SingletonBehaviour<MainCamera>.Instance.BackgroundColorFade.FadeOut(fadeOutTime);
        }

        public void BlinkOut(float fadeOutTime, float waitTime, float fadeInTime)
        {
            // Blink arguments keep the order of the named phases: out, wait, then in.
            Fade.BlinkOut(fadeOutTime, waitTime, fadeInTime);
            SingletonBehaviour<MainCamera>.Instance.BackgroundColorFade.BlinkOut(fadeOutTime, waitTime, fadeInTime);
        }

        public void BlinkIn(float fadeInTime, float waitTime, float fadeOutTime)
        {
            // Here the order is in, wait, then out, the reverse of BlinkOut.
            Fade.BlinkIn(fadeInTime, waitTime, fadeOutTime);
            SingletonBehaviour<MainCamera>.Instance.BackgroundColorFade.BlinkIn(fadeInTime, waitTime, fadeOutTime);
        }

        public void WaitAndFadeIn(float waitTime, float fadeInTime)
        {
            Fade.WaitAndFadeIn(waitTime, fadeInTime);
            SingletonBehaviour<MainCamera>.Instance.BackgroundColorFade.WaitAndFadeIn(waitTime, fadeInTime);
        }

        public void WaitAndFadeOut(float waitTime, float fadeOutTime)
        {
            Fade.WaitAndFadeOut(waitTime, fadeOutTime);
            SingletonBehaviour<MainCamera>.Instance.BackgroundColorFade.WaitAndFadeOut(waitTime, fadeOutTime);
        }

        public bool IsFading()
        {
            // Reports only the material fade; the camera's colour fade is assumed to finish at the
            // same time because it gets the same timings.
            return Fade.IsFading();
        }

        #endregion // Fading
    }

} // Priravia.Behaviours.Simple
