// Stand-in for the Unity engine: EventSystem, which sends pointer events to the UI's handlers.
using System;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Nothing is pointed at on its own here: the frame loop does not click. A test or the host
    /// sends a pointer event to an object with the static methods below; every enabled component
    /// of that object implementing the matching handler interface receives it, if the object is
    /// active. The event's position is the stand-in mouse's (Input.mousePosition).
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        /// <summary>Presses a pointer button over the object (OnPointerDown); true if a handler received it.</summary>
        public static bool SendPointerDown(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            var eventData = new PointerEventData { button = button, position = Input.mousePosition };
            return Send<IPointerDownHandler>(target, handler => handler.OnPointerDown(eventData));
        }

        /// <summary>Moves the pointer onto the object (OnPointerEnter); true if a handler received it.</summary>
        public static bool SendPointerEnter(GameObject target)
        {
            var eventData = new PointerEventData { position = Input.mousePosition };
            return Send<IPointerEnterHandler>(target, handler => handler.OnPointerEnter(eventData));
        }

        private static bool Send<T>(GameObject target, Action<T> call) where T : class, IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }

            bool received = false;
            foreach (Component component in target.GetComponents<Component>())
            {
                T handler = component as T;
                var behaviour = component as Behaviour;
                if (handler != null && (behaviour == null || behaviour.enabled))
                {
                    call(handler);
                    received = true;
                }
            }
            return received;
        }
    }
}
