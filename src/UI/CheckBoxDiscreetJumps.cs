/*
 * Check box bound to the discreet jumps setting, written through its Value property.
 */
namespace Priravia.UI
{
    using Priravia.Engine.Save;

    public class CheckBoxDiscreetJumps : CheckBox
    {
        protected override bool Checked
        {
            get { return OptionsData.Settings.DiscreetJumps; }
            set { OptionsData.Settings.DiscreetJumps.Value = value; }
        }
    }
}
