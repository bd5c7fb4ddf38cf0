// Stand-in for the Unity engine: ContactFilter2D, which colliders a 2D query keeps.
namespace UnityEngine
{
    public struct ContactFilter2D
    {
        /// <summary>Layers kept when useLayerMask is set.</summary>
        public LayerMask layerMask;

        public bool useLayerMask;

        /// <summary>Whether trigger colliders are kept.</summary>
        public bool useTriggers;
    }
}
