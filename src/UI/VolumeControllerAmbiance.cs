/*
 * Volume row for the ambiance volume, taken from the saved options settings.
 */
using Priravia.Engine.Save;
using Priravia.Engine.Volume;

namespace Priravia.UI
{
   public class VolumeControllerAmbiance : VolumeController
    {
        protected sealed override VolumeSetting GetVolumeSetting()
        {
            return OptionsData.Settings.AmbianceVolume;
        }       
    }
}
