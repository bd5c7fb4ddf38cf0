/*
 * Unity layer bitmasks, built once by static field initializers from Layer enum values. GetMask
 * turns each enum value into its name and passes the names to LayerMask.GetMask. Each enum member
 * name must therefore match a layer name in the project settings, and a name with no matching
 * layer adds no bit. Static fields initialize in textual order, so EnemiesContactFilter reads
 * Enemies after Enemies has been assigned.
 */
using UnityEngine;

namespace Priravia.Engine.Tools
{
    public class LayerMasks
    {
        private static int GetMask(params Layer[] layers)
        {
            string[] stringLayers = new string[layers.Length];
            for (int i = 0; i < layers.Length; i++)
                stringLayers[i] = layers[i].ToString();

            return LayerMask.GetMask(stringLayers);
        }

        /// <summary>
        /// The union of all six platform layers. The per-player masks below leave out the other
        /// player's platforms and the enemies' platforms.
        /// </summary>
        public static int Platforms = GetMask(
            Layer.Platforms,
            Layer.HiddenPlatforms,
            Layer.PlayersPlatforms,
            Layer.Player1Platforms,
            Layer.Player2Platforms,
            Layer.EnemiesPlatforms
        );

        public static int Player1Platforms = GetMask(
            Layer.Platforms,
            Layer.HiddenPlatforms,
            Layer.PlayersPlatforms,
            Layer.Player1Platforms
        );

        public static int Player2Platforms = GetMask(
            Layer.Platforms,
            Layer.HiddenPlatforms,
            Layer.PlayersPlatforms,
            Layer.Player2Platforms
        );

        public static int StickyWalls = GetMask(
            Layer.StickyWalls
        );

        public static int Water = GetMask(
            Layer.Water
        );

        /// <summary>
        /// Mixes solid platform layers with both player collider layers, so one query can hit
        /// either kind.
        /// </summary>
        public static int BoarVision = GetMask(
            Layer.Platforms,
            Layer.EnemiesPlatforms,
            Layer.Player1Collider,
            Layer.Player2Collider
        );

        public static int Enemies = GetMask(
            Layer.Enemies,
            Layer.EnemyBullets
        );

        /// <summary>
        /// useTriggers is true, so trigger colliders on the enemy layers also pass the filter.
        /// </summary>
        public static ContactFilter2D EnemiesContactFilter = new ContactFilter2D
        {
            layerMask = Enemies,
            useLayerMask = true,
            useTriggers = true,
        };
    }
}
