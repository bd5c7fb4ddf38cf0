/*
 * Applies a VolumeSetting's volume to an exposed AudioMixer parameter; subclasses supply the mixer
 * and the parameter name.
 */
using Priravia.Engine.Tools;
using System;
using System.Runtime.Serialization;
using UnityEngine.Audio;

namespace Priravia.Engine.Volume
{
    [Serializable]
    public abstract class MixerVolume : VolumeSetting
    {
        #region Constructors
        protected MixerVolume()
        {
        }

        protected MixerVolume(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        #region Properties
        protected abstract AudioMixer Mixer { get; }

        protected abstract string VolumeParamName { get; }
        #endregion

        #region Methods
        protected sealed override void SetVolume(int volume)
        {
            // The 0 to 100 value is converted by PercentToDb80 before being written to the named
            // parameter.
            Mixer.SetFloat(VolumeParamName, volume.PercentToDb80());
        }
        #endregion
    }
}
