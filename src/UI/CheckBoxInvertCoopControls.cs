/*
 * Check box bound to the invert co-op controls setting, written through its Value property.
 */
namespace Priravia.UI
{
    using Priravia.Engine.Save;

    public class CheckBoxInvertCoopControls : CheckBox
    {
        protected override bool Checked
        {
            get { return OptionsData.Settings.InvertCoopControls; }
            set { OptionsData.Settings.InvertCoopControls.Value = value; }
        }
    }
}
