// Stand-in for the Fabric audio middleware: a parameter of a timeline component.
using System;

namespace Fabric.TimelineComponent
{
    /// <summary>
    /// A named timeline parameter: a target value, and a current value that seeks toward it at
    /// _seekSpeed units a second (moved by the owning TimelineComponent each frame).
    /// </summary>
    [Serializable]
    public class TimelineParameter
    {
        public string _name;

        public float _seekSpeed;

        private float value;

        private float currentValue;

        public float GetValue()
        {
            return value;
        }

        public void SetValue(float value)
        {
            this.value = value;
        }

        public float GetCurrentValue()
        {
            return currentValue;
        }

        /// <summary>
        /// Moves the current value toward the target by at most _seekSpeed * deltaTime.
        /// </summary>
        internal void Seek(float deltaTime)
        {
            float step = _seekSpeed * deltaTime;
            currentValue = Math.Abs(value - currentValue) <= step ? value : currentValue + Math.Sign(value - currentValue) * step;
        }
    }
}
