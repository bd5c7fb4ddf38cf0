using Fabric;
using Priravia.Engine.Audio;

namespace Priravia.Engine.Tools
{
    /// <summary>
    /// The game's sound mix controls on Fabric's EventManager. Each control sets one of the
    /// global parameters named in MixParameters, reached over a transition time in seconds.
    /// </summary>
    public static class FabricExtension
    {
        /// <summary>
        /// Transition time for callers that give none.
        /// </summary>
        public const float DEFAULT_TRANSITION_TIME = 0.5f;

        /// <summary>
        /// The pause mix, applied while the game is paused.
        /// </summary>
        public static void SetPause(this EventManager eventManager, bool paused, float transitionTime)
        {
            eventManager.SetGlobalParameter(MixParameters.PAUSE, ToValue(paused), transitionTime);
        }

        /// <summary>
        /// The underwater mix of the world, which follows player 1. Going under water takes
        /// enterTime, coming out takes exitTime.
        /// </summary>
        public static void SetWater(this EventManager eventManager, bool underWater, float enterTime, float exitTime)
        {
            eventManager.SetGlobalParameter(MixParameters.WATER, ToValue(underWater), underWater ? enterTime : exitTime);
        }

        /// <summary>
        /// Player 2's own water mix, relative to the world mix that follows player 1: 1 when only
        /// player 2 is under water, -1 when only player 1 is, 0 when both are in the same state.
        /// </summary>
        public static void SetP2Water(this EventManager eventManager, bool p1UnderWater, bool p2UnderWater, float transitionTime)
        {
            eventManager.SetGlobalParameter(MixParameters.P2_WATER, ToValue(p2UnderWater) - ToValue(p1UnderWater), transitionTime);
        }

        /// <summary>
        /// The mix of inverted gravity.
        /// </summary>
        public static void SetGravity(this EventManager eventManager, bool inverted, float transitionTime = DEFAULT_TRANSITION_TIME)
        {
            eventManager.SetGlobalParameter(MixParameters.GRAVITY, ToValue(inverted), transitionTime);
        }

        /// <summary>
        /// The mix played while hidden blocks are revealed.
        /// </summary>
        public static void SetHiddenBlocks(this EventManager eventManager, bool revealed, float transitionTime = DEFAULT_TRANSITION_TIME)
        {
            eventManager.SetGlobalParameter(MixParameters.HIDDEN_BLOCKS, ToValue(revealed), transitionTime);
        }

        /// <summary>
        /// The mix of a player dying in lava.
        /// </summary>
        public static void SetLavaDeath(this EventManager eventManager, bool dying, float transitionTime)
        {
            eventManager.SetGlobalParameter(MixParameters.LAVA_DEATH, ToValue(dying), transitionTime);
        }

        /// <summary>
        /// Fades the named snapshot in and every other snapshot out; null fades them all out.
        /// </summary>
        public static void SetSnapshot(this EventManager eventManager, string snapshot, float transitionTime)
        {
            string active = snapshot != null ? MixParameters.SNAPSHOT_PREFIX + snapshot : null;

            foreach (string parameter in eventManager.GetGlobalParameterNames())
            {
                if (parameter.StartsWith(MixParameters.SNAPSHOT_PREFIX) && parameter != active)
                {
                    eventManager.SetGlobalParameter(parameter, 0f, transitionTime);
                }
            }

            if (active != null)
            {
                eventManager.SetGlobalParameter(active, 1f, transitionTime);
            }
        }

        private static float ToValue(bool on)
        {
            return on ? 1f : 0f;
        }
    }
}
