/*
 * Selector for the screen resolution. It shows the current window size, steps through
 * Screen.resolutions from that size, and keeps the fullscreen mode.
 */
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.UI
{
    public class SelectorResolution : Selector
    {
        /// <summary>
        /// Screen.currentResolution supplies the other fields, such as the refresh rate. Width and
        /// height come from the game window, which can differ in windowed mode.
        /// </summary>
        private static Resolution CurrentResolution()
        {
            Resolution resolution = Screen.currentResolution;
            resolution.width = Screen.width;
            resolution.height = Screen.height;
            return resolution;
        }

        protected sealed override string StringValue()
        {
            return CurrentResolution().ToString();
        }

        protected sealed override bool TranslateValue()
        {
            return false;
        }

        protected sealed override void SelectNext()
        {
            // The current window size is matched against the list; the refresh rate is not passed
            // on to SetResolution.
            Resolution nextResolution = Screen.resolutions.NextElement(CurrentResolution());
            Screen.SetResolution(nextResolution.width, nextResolution.height, Screen.fullScreen);
        }

        protected sealed override void SelectPrevious()
        {
            // Uses the same matching as SelectNext, in the other direction.
            Resolution nextResolution = Screen.resolutions.PreviousElement(CurrentResolution());
            Screen.SetResolution(nextResolution.width, nextResolution.height, Screen.fullScreen);
        }
    }
}
