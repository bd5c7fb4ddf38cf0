// Stand-in for the Unity engine: Time, the clock the frame loop advances.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The length of the current frame in seconds; inside FixedUpdate, the fixed step.</summary>
        public static float deltaTime { get; internal set; }

        /// <summary>The fixed step between two FixedUpdate calls (0.02 s unless set).</summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;

        /// <summary>Seconds since the start (or since EngineLoop.Reset).</summary>
        public static float time { get; internal set; }

        /// <summary>Frames stepped since the start (or since EngineLoop.Reset).</summary>
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            deltaTime = 0f;
            fixedDeltaTime = 0.02f;
            time = 0f;
            frameCount = 0;
        }
    }
}
