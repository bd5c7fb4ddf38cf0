/*
 * Check box bound to the advanced lighting setting, reading it as a bool and writing through its
 * Value property.
 */
using InControl;
using Priravia.Engine.Tools;
using Priravia.Engine.Save;

namespace Priravia.UI
{
    public class CheckBoxAdvancedLighting : CheckBox
    {
        protected override bool Checked
        {
            get
            {
                return OptionsData.Settings.AdvancedLighting;
            }
            set
            {
                OptionsData.Settings.AdvancedLighting.Value = value;
            }
        }
    }
}
