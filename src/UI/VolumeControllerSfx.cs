/*
 * Volume row for the sound effects volume, taken from the saved options settings.
 */
using Priravia.Engine.Save;
using Priravia.Engine.Volume;

namespace Priravia.UI
{
    public class VolumeControllerSfx : VolumeController
    {
        protected sealed override VolumeSetting GetVolumeSetting()
        {
            return OptionsData.Settings.SfxVolume;
        }
    }
}
