/*
 * Check box bound to the speedrun timer setting, reading it as a bool and writing through its
 * Value property.
 */
using InControl;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;

namespace Priravia.UI
{
    public class CheckBoxSpeedrun : CheckBox
    {
        protected override bool Checked
        {
            get
            {
                return OptionsData.Settings.SpeedrunTimer;
            }
            set
            {
                OptionsData.Settings.SpeedrunTimer.Value = value;
            }
        }
    }
}
