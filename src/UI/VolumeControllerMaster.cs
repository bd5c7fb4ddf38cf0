/*
 * Volume row for the master volume, taken from the saved options settings.
 */
using Priravia.Engine.Save;
using Priravia.Engine.Volume;

namespace Priravia.UI
{
    public class VolumeControllerMaster : VolumeController
    {
        protected sealed override VolumeSetting GetVolumeSetting()
        {
            return OptionsData.Settings.MasterVolume;
        }
    }
}
