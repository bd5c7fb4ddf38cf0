/*
 * Check box for the full screen setting, which is assigned directly rather than through a Value
 * property. It also subscribes to FullScreenToggled so the sprite is redrawn whenever that event
 * fires, and unsubscribes on destroy.
 */
namespace Priravia.UI
{
    using InControl;
    using Priravia.Engine.Core;
    using Priravia.Engine.Save;
    using Priravia.Engine.Tools;

    public class CheckBoxFullScreen : CheckBox
    {
        protected override bool Checked
        {
            get { return OptionsData.Settings.FullScreen; }
            set { OptionsData.Settings.FullScreen = value; }
        }

        protected sealed override void Do1_Awake()
        {
            OptionsData.Settings.FullScreenToggled += UpdateAnimation;
        }

        protected sealed override void Do1_OnDestroy()
        {
            OptionsData.Settings.FullScreenToggled -= UpdateAnimation;
        }
    }
}
