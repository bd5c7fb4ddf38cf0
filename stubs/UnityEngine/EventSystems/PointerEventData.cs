// Stand-in for the Unity engine: PointerEventData, what a pointer event tells its handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton
        {
            Left,
            Right
        }

        /// <summary>The mouse button of the event; Left for a touch or a plain move.</summary>
        public InputButton button { get; set; } = InputButton.Left;

        /// <summary>Where the pointer is, in screen pixels.</summary>
        public Vector2 position { get; set; }
    }
}
