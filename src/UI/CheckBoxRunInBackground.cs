/*
 * Check box for the run-in-background setting, which is assigned directly.
 */
namespace Priravia.UI
{
    using Priravia.Engine.Save;

    public class CheckBoxRunInBackground : CheckBox
    {
        protected override bool Checked
        {
            get { return OptionsData.Settings.RunInBackground; }
            set { OptionsData.Settings.RunInBackground = value; }
        }
    }
}
