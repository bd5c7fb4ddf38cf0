// Stand-in for the Fabric audio middleware: one event as the EventManager received it.
using UnityEngine;

namespace Fabric
{
    /// <summary>
    /// An event posted to the EventManager: its name, its action and the object it was posted on
    /// (null for a global event).
    /// </summary>
    public sealed class PostedEvent
    {
        public PostedEvent(string eventName, EventAction action, GameObject target)
        {
            EventName = eventName;
            Action = action;
            Target = target;
        }

        public string EventName { get; }

        public EventAction Action { get; }

        public GameObject Target { get; }
    }
}
