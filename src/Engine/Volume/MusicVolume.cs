/*
 * Fabric-backed volume setting for the music group: it finds the child named Music under the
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
    public class MusicVolume : FabricVolume 
    {
        #region Constructors
        public MusicVolume()
        {
        }

        protected MusicVolume(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        #region Methods
        protected sealed override GroupComponent GetGroupComponent()
        {
            return FabricManager.Instance.transform.GetChildWithName("Music").GetComponent<GroupComponent>();
        }
        #endregion
    }
}
