// Stand-in for the Unity engine: KeyCode, the keys and mouse buttons the scripts and the InControl stand-in read.
namespace UnityEngine
{
    /// <summary>The keys named by the scripts and by InControl's Key (same names, but for KeypadEnter).</summary>
    public enum KeyCode
    {
        Return,
        Escape,
        Space,
        A,
        D,
        E,
        F,
        I,
        L,
        Q,
        R,
        S,
        W,
        Z,
        KeypadEnter,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        F1,
        F2,
        F3,
        F4,
        RightShift,
        LeftShift,
        RightControl,
        LeftControl,
        RightCommand,
        LeftCommand,
        // Mouse buttons 0 to 4 follow each other (Input counts from Mouse0).
        Mouse0,
        Mouse1,
        Mouse2,
        Mouse3,
        Mouse4,
    }
}
