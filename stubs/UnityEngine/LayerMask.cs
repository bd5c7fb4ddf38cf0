// Stand-in for the Unity engine: LayerMask, a bit mask of layers, and the project's layer names.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        /// <summary>
        /// The project's layer names by index: the built-in ones and the user layers the scripts name
        /// (Priravia.Engine.Tools.Layer). An empty name is an unused layer.
        /// </summary>
        private static readonly string[] layerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Light", "Platforms", "HiddenPlatforms", "PlayersPlatforms",
            "Player1Platforms", "Player2Platforms", "EnemiesPlatforms", "StickyWalls",
            "Player1", "Player2", "Player1Collider", "Player2Collider",
            "PlayerTriggers", "PlayerBullets", "Enemies", "EnemyBullets",
            "DisabledEnemies", "", "", "", "", "", "", "",
        };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        /// <summary>The mask with the bit of each named layer set; unknown names add nothing.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }

        internal static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(layerNames, layerName);
        }
    }
}
