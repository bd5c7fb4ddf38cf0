/*
 * Wraps one Fabric timeline parameter and the event name that drives it. PlaySound and StopSound
 * post the event. StartTimeline sets the parameter's seek speed to the configured value and sets
 * TimelineControl to 1. StopTimeline sets it to 0 at INSTANT_SEEK. Pause saves GetValue() and sets
 * the value to GetCurrentValue(), and Unpause writes the saved value back, so Pause must come
 * first.
 */
using Fabric.TimelineComponent;
using UnityEngine;

namespace Priravia.Engine.Tools
{
    public class TimelineWraper
    {
        // The parameter name for setting and getting the timeline value.
        private const string TIMELINE_CONTROL = "TimelineControl";

        // The speed "stopping" the timeline.
        private const float PAUSE_SEEK = 0.0f;

        // The speed changing the value instantly.
        private const float INSTANT_SEEK = 10.0f;


        private readonly TimelineParameter timelineParameter;

        private readonly string eventName;

        private readonly float seekSpeed;

        /// <summary>
        /// Starts at 0, so an Unpause with no earlier Pause sets the parameter to 0.
        /// </summary>
        private float savedTargetValue = 0;


        public TimelineWraper(TimelineParameter timelineParameter, string eventName, float seekSpeed)
        {
            this.timelineParameter = timelineParameter;

            this.eventName = eventName;

            this.seekSpeed = seekSpeed;
        }


        private float CurrentSeekSpeed
        {
            // Writes Fabric's _seekSpeed field on the parameter itself, so anything else using
            // this parameter sees the change.
            get { return timelineParameter._seekSpeed; }

            set { timelineParameter._seekSpeed = value; }
        }


        public void PlaySound(GameObject gameObject)
        {
            // No EventAction is given, so Fabric's default action for PostEvent applies.
            Fabric.EventManager.Instance.PostEvent(this.eventName, gameObject);
        }

        public void StopSound(GameObject gameObject)
        {
            Fabric.EventManager.Instance.PostEvent(this.eventName, Fabric.EventAction.StopSound, gameObject);
        }

        public void StartTimeline(GameObject gameObject)
        {
            // The speed is set before the target, so the change to 1 happens at the configured
            // speed.
            CurrentSeekSpeed = this.seekSpeed;
            Fabric.EventManager.Instance.SetParameter(this.eventName, TIMELINE_CONTROL, 1.0f, gameObject);
        }

        public void StopTimeline(GameObject gameObject)
        {
            CurrentSeekSpeed = INSTANT_SEEK;
            Fabric.EventManager.Instance.SetParameter(this.eventName, TIMELINE_CONTROL, 0.0f, gameObject);
        }

        public void Pause()
        {
            this.savedTargetValue = this.timelineParameter.GetValue();
            this.timelineParameter.SetValue(this.timelineParameter.GetCurrentValue());
        }

        public void Unpause()
        {
            this.timelineParameter.SetValue(this.savedTargetValue);
        }
    }
}
