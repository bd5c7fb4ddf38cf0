/*
 * Applies a VolumeSetting's 0 to 100 volume to a Fabric GroupComponent, which each subclass
 * locates through GetGroupComponent.
 */
using Fabric;
using Priravia.Engine.Tools;
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace Priravia.Engine.Volume
{
    [Serializable]
    public abstract class FabricVolume : VolumeSetting
    {
        #region Data
        private GroupComponent groupComponent;
        #endregion

        #region Constructors
        protected FabricVolume() 
        {
        }

        protected FabricVolume(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        #region Properties
        private GroupComponent GroupComponent
        {
            get
            {
                // Looked up on first use and cached; a null result is looked up again on the next
                // access.
                if (groupComponent == null)
                {
                    groupComponent = GetGroupComponent();
                }
                return groupComponent;
            }
        }
        #endregion

        #region Methods
        protected sealed override void SetVolume(int volume)
        {
            // Maps 0 to 100 onto 0 to 1, e.g. 75 becomes 0.75; the float divisor keeps integer
            // division from truncating to 0.
            this.GroupComponent.Volume = volume / 100f;
        }

        protected abstract GroupComponent GetGroupComponent();
        #endregion
    }
}
