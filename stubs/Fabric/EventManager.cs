// Stand-in for the Fabric audio middleware: the EventManager the game posts its sound events to.
using System.Collections.Generic;
using UnityEngine;
using Timeline = Fabric.TimelineComponent.TimelineComponent;

namespace Fabric
{
    /// <summary>
    /// Receives the game's sound events and parameters. Plays nothing: it keeps every posted
    /// event in order, and the parameters set, so they can be read back. Instance is the one
    /// present in the scene, set when it wakes.
    /// </summary>
    public class EventManager : MonoBehaviour
    {
        private readonly List<PostedEvent> postedEvents = new List<PostedEvent>();

        private readonly Dictionary<(string, string, GameObject), float> parameters = new Dictionary<(string, string, GameObject), float>();

        private readonly Dictionary<string, float> globalParameters = new Dictionary<string, float>();

        public static EventManager Instance { get; private set; }

        /// <summary>
        /// Every event posted so far, oldest first.
        /// </summary>
        public IReadOnlyList<PostedEvent> PostedEvents
        {
            get { return postedEvents; }
        }

        protected void Awake()
        {
            Instance = this;
        }

        protected void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void PostEvent(string eventName)
        {
            PostEvent(eventName, EventAction.PlaySound, null);
        }

        public void PostEvent(string eventName, GameObject parentGameObject)
        {
            PostEvent(eventName, EventAction.PlaySound, parentGameObject);
        }

        public void PostEvent(string eventName, EventAction eventAction)
        {
            PostEvent(eventName, eventAction, null);
        }

        public void PostEvent(string eventName, EventAction eventAction, GameObject parentGameObject)
        {
            postedEvents.Add(new PostedEvent(eventName, eventAction, parentGameObject));
        }

        /// <summary>
        /// Sets a parameter of an event on an object. Timeline components under this manager that
        /// answer the event take the value as the target of their parameter of that name.
        /// </summary>
        public void SetParameter(string eventName, string parameterName, float value, GameObject parentGameObject)
        {
            parameters[(eventName, parameterName, parentGameObject)] = value;

            foreach (Timeline timeline in GetComponentsInChildren<Timeline>())
            {
                if (timeline._eventName == eventName)
                {
                    timeline.GetParameterByName(parameterName)?.SetValue(value);
                }
            }
        }

        /// <summary>
        /// The last value set for this event parameter on this object, or 0 if none was set.
        /// </summary>
        public float GetParameter(string eventName, string parameterName, GameObject parentGameObject)
        {
            float value;
            return parameters.TryGetValue((eventName, parameterName, parentGameObject), out value) ? value : 0f;
        }

        /// <summary>
        /// Sets a parameter shared by the whole mix; nothing is mixed, so it takes the value at once.
        /// </summary>
        public void SetGlobalParameter(string parameterName, float value, float transitionTime)
        {
            globalParameters[parameterName] = value;
        }

        /// <summary>
        /// The last value set for this global parameter, or 0 if none was set.
        /// </summary>
        public float GetGlobalParameter(string parameterName)
        {
            float value;
            return globalParameters.TryGetValue(parameterName, out value) ? value : 0f;
        }

        /// <summary>
        /// The names of the global parameters set so far.
        /// </summary>
        public string[] GetGlobalParameterNames()
        {
            return new List<string>(globalParameters.Keys).ToArray();
        }
    }
}
