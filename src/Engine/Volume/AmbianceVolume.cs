/*
 * Fabric-backed volume setting for the ambiance group: it finds the child named Ambiance under the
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
    public class AmbianceVolume : FabricVolume
    {
        #region Constructors
        public AmbianceVolume()
        {
        }

        protected AmbianceVolume(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        #region Methods
        protected sealed override GroupComponent GetGroupComponent()
        {
            return FabricManager.Instance.transform.GetChildWithName("Ambiance").GetComponent<GroupComponent>();
        }
        #endregion
    }
}
