/*
 * Duration timer over a clock that each subclass supplies through CurrentTime. Start records the
 * clock. Elapsed time is measured from that point, frozen at StopTime once stopped, plus
 * AddedTime. IsDone both checks the timer and ends the run once the duration is exceeded, so
 * polling it is what stops the timer. WaitFor starts the timer and wraps IsDone in a WaitUntil for
 * coroutines.
 */
using UnityEngine;

namespace Priravia.Timers
{
    public abstract class Timer
    {
        private float duration = 1f;

        protected Timer(float duration)
        {
            this.Duration = duration;
        }

        public abstract float CurrentTime { get; }

        public bool Running { get; private set; }
        public float StartTime { get; private set; }
        public float StopTime { get; private set; }
        public float AddedTime { get; set; }

        public float Duration
        {
            get
            {
                return this.duration;
            }
            set
            {
                // Negative durations are clamped, so a duration of -2 is stored as 0.
                this.duration = Mathf.Max(value, 0f);
            }
        }

        public float TimeSinceStarted
        {
            get
            {
                // Example: started at clock 10 with AddedTime 1, it reads 4.5 at clock 13.5; if
                // stopped at clock 12, it stays at 3.
                return (this.Running ? this.CurrentTime : this.StopTime) - this.StartTime + this.AddedTime;
            }
        }

        public float RemainingTime
        {
            get
            {
                // Zero when stopped or overdue; otherwise, for example, duration 5 with 4.5
                // elapsed gives 0.5.
                return (this.Running && (this.TimeSinceStarted <= this.Duration)) ? (this.Duration - this.TimeSinceStarted) : 0;
            }
        }

        public UnityEngine.WaitUntil WaitFor(float duration)
        {
            this.Start(duration);
            return new UnityEngine.WaitUntil(this.IsDone);
        }

        public UnityEngine.WaitUntil WaitFor()
        {
            this.Start();
            return new UnityEngine.WaitUntil(this.IsDone);
        }

        public void Start(float duration)
        {
            this.Duration = duration;
            this.Start();
        }

        /// <summary>
        /// Restarting while running moves the start to now but keeps AddedTime.
        /// </summary>
        public void Start()
        {
            this.Running = true;
            this.StartTime = this.CurrentTime;
        }

        public void Stop()
        {
            if (this.Running)
            {
                this.Running = false;
                this.StopTime = this.CurrentTime;
            }
        }

        /// <summary>
        /// Passing false keeps the accumulated AddedTime for the next run.
        /// </summary>
        public void Reset(bool resetAddedTime = true)
        {
            this.Running = false;
            this.StartTime = 0;
            this.StopTime = 0;

            if (resetAddedTime)
                this.AddedTime = 0;
        }

        /// <summary>
        /// Folds the elapsed time into AddedTime and, if running, restarts from now with the
        /// remaining time as the duration. Example: duration 5, started at clock 0, called at clock
        /// 2 with AddedTime 0 gives AddedTime 2, start 2 and duration 3.
        /// </summary>
        public void SaveTimeSinceStarted()
        {
            float remainingTime = this.RemainingTime;
            this.AddedTime = this.TimeSinceStarted;
            if (this.Running)
                this.Start(remainingTime);
        }

        /// <summary>
        /// The parameterless overload lets IsDone be passed as the Func&lt;bool&gt; for WaitUntil,
        /// since optional parameters do not apply to delegate conversion.
        /// </summary>
        public bool IsDone()
        {
            return this.IsDone(true);
        }

        /// <summary>
        /// Returns true once, on the first call after elapsed time exceeds Duration, and stops the
        /// timer at that moment. Later calls see it stopped and return !mustBeRunning.
        /// </summary>
        public bool IsDone(bool mustBeRunning = true)
        {
            if (this.Running)
            {
                if (this.TimeSinceStarted > this.Duration)
                {
                    this.Running = false;
                    this.StopTime = this.CurrentTime;
                    return true;
                }
                else
                    return false;
            }
            else
                return (!mustBeRunning);
        }
    }
}
