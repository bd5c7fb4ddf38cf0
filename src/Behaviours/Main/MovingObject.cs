/*
 * Base for triggerable mechanisms that move. Objects that use the same pair of loop and end sound
 * names share one static counter. Moving raises the shared count when motion starts and lowers it
 * when motion stops. A trigger toggles Moved and starts motion, and the subclass calls
 * OnStopMoving when it finishes. An instant trigger toggles Moved without touching the count.
 */
using System.Collections.Generic;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    [RequireComponent(typeof(Triggerable))]
    public abstract class MovingObject : MainBehaviourModule
    {
        private static readonly List<MovingObjectCounter> movingObjects = new List<MovingObjectCounter>();

        /// <summary>
        /// Both static methods forward to every counter created so far, across all moving objects.
        /// </summary>
        public static void ResetMovingObjectsCount()
        {
            foreach (var movingObjectsCounter in movingObjects)
                movingObjectsCounter.Reset();
        }

        public static void UpdatePauseState(bool pause)
        {
            foreach (var movingObjectsCounter in movingObjects)
                movingObjectsCounter.UpdatePauseState(pause);
        }

        [SerializeField]
        private string mechanismLoopSound = "Sfx/Mechanisms/PivotLong";

        [SerializeField]
        private string mechanismEndSound = "Sfx/Mechanisms/PivotEnd";

        private MovingObjectCounter counter;

        private bool moving;

        public bool Moved { get; private set; }
        public bool Moving
        {
            get { return moving; }
            private set
            {
                // Ignoring repeated values keeps the counter balanced: setting true twice
                // increments only once.
                if (moving != value)
                {
                    moving = value;
                    if (moving) counter.Increment();
                    else counter.Decrement();
                }
            }
        }

        protected override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            var counterExists = false;
            foreach (var movingObjectsCounter in movingObjects)
            {
                // Two objects with the default pivot sounds find the same counter, so the second
                // one reuses it instead of adding another.
                if (movingObjectsCounter.loopSound == mechanismLoopSound &&
                    movingObjectsCounter.endSound == mechanismEndSound)
                {
                    counter = movingObjectsCounter;
                    counterExists = true;
                    break;
                }
            }

            if ( !counterExists) {
                counter = new MovingObjectCounter(mechanismLoopSound, mechanismEndSound);
                movingObjects.Add(counter);
            }

            Do2_Awake();
        }

        protected virtual void Do2_Awake()
        {
        }

        public sealed override void OnTriggered()
        {
            Moved = !Moved;
            Moving = true;
            Do1_OnTriggered();
        }

        protected virtual void Do1_OnTriggered()
        {
        }

        /// <summary>
        /// Moving is not set here, so an instant move never changes the counter.
        /// </summary>
        public sealed override void OnTriggeredInstantly()
        {
            Moved = !Moved;
            Do1_OnTriggeredInstantly();
        }

        protected virtual void Do1_OnTriggeredInstantly()
        {
        }

        protected void OnStopMoving()
        {
            Moving = false;
        }
    }
}
