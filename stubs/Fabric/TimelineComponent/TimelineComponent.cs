// Stand-in for the Fabric audio middleware: a component whose sound follows timeline parameters.
using UnityEngine;

namespace Fabric.TimelineComponent
{
    /// <summary>
    /// Answers the event named _eventName; its parameters take the values set on that event
    /// (EventManager.SetParameter) and seek toward them each frame. Plays nothing.
    /// </summary>
    public class TimelineComponent : MonoBehaviour
    {
        public string _eventName;

        public TimelineParameter[] _parameters = new TimelineParameter[0];

        public TimelineParameter GetParameterByIndex(int index)
        {
            return _parameters[index];
        }

        public TimelineParameter GetParameterByName(string name)
        {
            foreach (TimelineParameter parameter in _parameters)
            {
                if (parameter._name == name)
                {
                    return parameter;
                }
            }
            return null;
        }

        protected void Update()
        {
            foreach (TimelineParameter parameter in _parameters)
            {
                parameter.Seek(Time.deltaTime);
            }
        }
    }
}
