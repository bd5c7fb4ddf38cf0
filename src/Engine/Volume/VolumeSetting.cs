/*
 * Serializable audio volume setting: Active and Volume are saved, while CanBeActive is a runtime
 * gate that is not. Any change of the three pushes the effective level to the subclass's
 * SetVolume: the volume when Active and CanBeActive are both true, otherwise 0.
 */
using System;
using System.Runtime.Serialization;

using UnityEngine.Audio;
using Priravia.Behaviours.Simple;

namespace Priravia.Engine.Volume
{
    [Serializable]
    public abstract class VolumeSetting : ISerializable
    {
        #region Data
        private const bool DEFAULT_ACTIVE = true;
        private const int DEFAULT_VOLUME = 100;

        private bool canBeActive = true;
        private bool active = true;
        private int volume = DEFAULT_VOLUME;
        #endregion

        #region Constructors
        protected VolumeSetting()
        {
            // Pushes the default level at once, so a subclass's SetVolume runs before that
            // subclass's own constructor body.
            this.UpdateVolume();
        }

        protected VolumeSetting(SerializationInfo info, StreamingContext context)
        {
            Active = info.TryGetValueOrDefault("Active", DEFAULT_ACTIVE);
            Volume = info.TryGetValueOrDefault("Volume", DEFAULT_VOLUME);

            // The setters only push on change, so restored values equal to the defaults would
            // otherwise never reach the audio backend.
            this.UpdateVolume();
        }
        #endregion

        #region Properties
        public bool CanBeActive
        {
            get { return canBeActive; }
            set
            {
                if (canBeActive != value)
                {
                    canBeActive = value;
                    UpdateVolume();
                }
            }
        }

        public bool Active
        {
            get { return active; }
            set
            {
                if (active != value)
                {
                    active = value;
                    UpdateVolume();
                }
            }
        }

        public int Volume
        {
            get { return volume; }
            set
            {
                // Out-of-range input is clamped, e.g. 150 becomes 100 and -5 becomes 0; the
                // default of 100 doubles as the maximum.
                int clampedVolume = UnityEngine.Mathf.Clamp(value, 0, DEFAULT_VOLUME);
                if (volume != clampedVolume)
                {
                    volume = clampedVolume;
                    UpdateVolume();
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes the same keys the deserializing constructor reads; CanBeActive is not saved.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Active", Active);
            info.AddValue("Volume", Volume);
        }

        protected abstract void SetVolume(int volume);

        private void UpdateVolume()
        {
            SetVolume(Active && canBeActive ? volume : 0);
        }
        #endregion
    }
}
