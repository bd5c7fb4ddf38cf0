// Stand-in for the Unity engine: Input, read from a stand-in keyboard and mouse fed by the host or a test.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The keyboard and mouse state the scripts read. Mouse buttons are the keys KeyCode.Mouse0 to Mouse4.
    /// Feed it with SetKey / PressKey / SetMousePosition; a change is seen at once. The frame loop calls
    /// NextFrame() once at the end of every frame, which clears the "went down / went up this frame" flags
    /// and releases the keys PressKey held for one frame.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> releaseAtNextFrame = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static bool simulateMouseWithTouches { get; set; }

        public static bool touchSupported => false;

        public static bool anyKeyDown => down.Count > 0;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);

        /// <summary>Holds the key down (true) or lets it go (false) until said otherwise.</summary>
        public static void SetKey(KeyCode key, bool isDown)
        {
            releaseAtNextFrame.Remove(key);
            if (isDown)
            {
                if (held.Add(key)) down.Add(key);
            }
            else if (held.Remove(key))
            {
                up.Add(key);
            }
        }

        /// <summary>Presses the key for one frame: down now, released when the frame ends.</summary>
        public static void PressKey(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
            releaseAtNextFrame.Add(key);
        }

        /// <summary>Moves the mouse to this point in screen pixels.</summary>
        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        /// <summary>Ends the input frame; called by the frame loop once at the end of every frame.</summary>
        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode key in releaseAtNextFrame)
            {
                if (held.Remove(key)) up.Add(key);
            }
            releaseAtNextFrame.Clear();
        }
    }
}
