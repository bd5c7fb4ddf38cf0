// Stand-in for the Unity engine: Time, the clock the frame loop advances.
namespace UnityEngine
{
    public static class Time
    {
        // The fixed step between two FixedUpdate calls.
        internal const float fixedDeltaTime = 0.02f;

        /// <summary>The length of the current frame in seconds; inside FixedUpdate, the fixed step.</summary>
        public static float deltaTime { get; internal set; }

        /// <summary>Seconds since the start (or since EngineLoop.Reset).</summary>
        public static float time { get; internal set; }

        // Frames stepped since the start (or since EngineLoop.Reset).
        internal static int frameCount;

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
            frameCount = 0;
        }
    }
}
