/*
 * Fabric-backed volume setting for sound effects: it finds the child named Sfx under the
 * FabricManager instance and takes its GroupComponent, which FabricVolume caches and drives.
 */
using System;
using System.Runtime.Serialization;

using UnityEngine;

using Fabric;
using Priravia.Engine.Tools;

namespace Priravia.Engine.Volume
{
    [Serializable]
    public class SfxVolume : FabricVolume 
    {
        #region Constructors
        public SfxVolume()
        {
        }

        protected SfxVolume(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        #region Methods
        protected sealed override GroupComponent GetGroupComponent()
        {
            return FabricManager.Instance.transform.GetChildWithName("Sfx").GetComponent<GroupComponent>();
        }
        #endregion
    }
}
