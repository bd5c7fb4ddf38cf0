/*
 * Adds up run time across levels. OnLevelStart resets the timer and, if a reset is pending, zeroes
 * TimeSum and records the current level as FirstLevel. OnCutsceneComplete starts the timer.
 * OnLevelEnd stops it and adds its elapsed time, so levels of 30 and 45 seconds leave TimeSum at
 * 75. TotalTime adds the timer's current reading to TimeSum.
 */
using UnityEngine;
using Priravia.Engine.Options;
using Priravia.Engine.Core;
using Priravia.Timers;

namespace Priravia.Engine.Tools
{
    public class SpeedrunManager : SimpleManualSingleton<SpeedrunManager>
    {
        /// <summary>
        /// Starts true, so the first OnLevelStart always begins a fresh run. MarkNeedReset sets it
        /// again for the next one.
        /// </summary>
        private bool needReset = true;
        private Timer timer = new NormalTimer(1.0f);

        public SpeedrunManager()
        { }

        public float TimeSum { get; private set; }

        public Level FirstLevel { get; private set; }

        public bool NormalStart { get; private set; }

        public float TotalTime => this.timer.TimeSinceStarted + this.TimeSum;

        public void MarkNeedReset()
        {
            this.needReset = true;
        }

        public void OnLevelStart()
        {
            this.timer.Reset(true);

            if (this.needReset)
            {
                this.TimeSum = 0.0f;
                // The cast throws InvalidCastException if the current layout is not a Level.
                this.FirstLevel = (Level)GameEngine.Instance.CurrentLayout;
                // NormalStart is true only when the run began at its story's first level.
                this.NormalStart = this.FirstLevel == this.FirstLevel.Story.FirstLevel();
                this.needReset = false;
            }
        }

        public void OnCutsceneComplete()
        {
            this.timer.Start();
        }

        public void OnLevelEnd()
        {
            this.timer.Stop();
            this.TimeSum += this.timer.TimeSinceStarted;
        }
    }
}
