/*
 * Mixer-backed volume setting for the master channel: it drives the exposed parameter MasterVolume
 * on CommonResources.MasterMixer through MixerVolume.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine.Audio;
using Priravia.Behaviours.Simple;

namespace Priravia.Engine.Volume
{
    [Serializable]
    public class MasterVolume : MixerVolume 
    {
        #region Constructors
        public MasterVolume()
        {
        }

        protected MasterVolume(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        #region Properties
        protected override AudioMixer Mixer => CommonResources.MasterMixer;

        protected override string VolumeParamName => "MasterVolume";
        #endregion
    }
}
