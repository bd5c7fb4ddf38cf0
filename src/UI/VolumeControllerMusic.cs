/*
 * Volume row for the music volume, taken from the saved options settings.
 */
using Priravia.Engine.Save;
using Priravia.Engine.Volume;

namespace Priravia.UI
{
    public class VolumeControllerMusic : VolumeController
    {
        protected sealed override VolumeSetting GetVolumeSetting()
        {
            return OptionsData.Settings.MusicVolume;
        }
    }
}
