/*
 * Check box bound to the mute-in-background setting, written through its Value property.
 */
namespace Priravia.UI
{
    using Priravia.Engine.Save;

    public class CheckBoxMuteInBackground : CheckBox
    {
        protected override bool Checked
        {
            get { return OptionsData.Settings.MuteInBackground; }
            set { OptionsData.Settings.MuteInBackground.Value = value; }
        }
    }
}
