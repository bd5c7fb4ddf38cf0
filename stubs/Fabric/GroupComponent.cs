// Stand-in for the Fabric audio middleware: a group of sounds with a shared volume.
using UnityEngine;

namespace Fabric
{
    /// <summary>
    /// A group of sounds under the Fabric hierarchy. Plays nothing; keeps the volume set on it
    /// (a fraction from 0 to 1).
    /// </summary>
    public class GroupComponent : MonoBehaviour
    {
        public float Volume { get; set; } = 1f;
    }
}
