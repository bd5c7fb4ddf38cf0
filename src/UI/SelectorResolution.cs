using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.UI
{
    /// <summary>
    /// Steps through Screen.resolutions, keeping the current fullscreen mode; the value is shown as
    /// given by Resolution.ToString.
    /// </summary>
    public class SelectorResolution : Selector
    {
        protected sealed override string StringValue()
        {
            return Screen.currentResolution.ToString();
        }

        protected sealed override bool TranslateValue()
        {
            return false;
        }

        protected sealed override void SelectNext()
        {
            // Screen.currentResolution is matched against the list; the refresh rate is not passed
            // on to SetResolution.
            Resolution nextResolution = Screen.resolutions.NextElement(Screen.currentResolution);
            Screen.SetResolution(nextResolution.width, nextResolution.height, Screen.fullScreen);
        }

        protected sealed override void SelectPrevious()
        {
            Resolution nextResolution = Screen.resolutions.PreviousElement(Screen.currentResolution);
            Screen.SetResolution(nextResolution.width, nextResolution.height, Screen.fullScreen);
        }
    }
}
