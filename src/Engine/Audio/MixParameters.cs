namespace Priravia.Engine.Audio
{
    /// <summary>
    /// Names of the Fabric global parameters that shape the game's sound mix. Each one is 0 when
    /// its state is off and 1 when it is on, except P2_WATER (see FabricExtension.SetP2Water).
    /// </summary>
    public static class MixParameters
    {
        /// <summary>
        /// The game is paused.
        /// </summary>
        public const string PAUSE = "Pause";

        /// <summary>
        /// Player 1, who owns the world's environment mix, is under water.
        /// </summary>
        public const string WATER = "Water";

        /// <summary>
        /// Player 2's water state relative to player 1's.
        /// </summary>
        public const string P2_WATER = "P2Water";

        /// <summary>
        /// Gravity is inverted.
        /// </summary>
        public const string GRAVITY = "Gravity";

        /// <summary>
        /// Hidden blocks are revealed.
        /// </summary>
        public const string HIDDEN_BLOCKS = "HiddenBlocks";

        /// <summary>
        /// A player is dying in lava.
        /// </summary>
        public const string LAVA_DEATH = "LavaDeath";

        /// <summary>
        /// Prefix of the snapshot weights: "Snapshot/" followed by the snapshot name ("Menu",
        /// "World1...") is 1 for the active snapshot and 0 for the others.
        /// </summary>
        public const string SNAPSHOT_PREFIX = "Snapshot/";
    }
}
