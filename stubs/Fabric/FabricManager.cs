// Stand-in for the Fabric audio middleware: the manager at the root of the Fabric hierarchy.
using UnityEngine;

namespace Fabric
{
    /// <summary>
    /// Root of the Fabric object the game loads; its children hold the sound groups (Music,
    /// Ambiance, Sfx, ...). Instance is the one present in the scene, set when it wakes.
    /// </summary>
    public class FabricManager : MonoBehaviour
    {
        public static FabricManager Instance { get; private set; }

        protected void Awake()
        {
            Instance = this;
        }

        protected void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
