/*
 * Counts moving objects and drives a looping sound and an end sound from that count through the
 * Fabric event manager. Increment and Decrement change Count. Count's setter sets Playing to count
 * > 0. Playing's setter starts the loop when it turns true. When it turns false, it stops the loop
 * and posts the end sound unless Reset is running. Empty sound names are stored as null, so
 * posting is skipped for them.
 */
using Fabric;

namespace Priravia.Behaviours.Main
{
    public class MovingObjectCounter
    {
        public readonly string loopSound;
        public readonly string endSound;

        private int count;
        private bool playing;
        private bool reseting;

        public MovingObjectCounter(string loopSound, string endSound)
        {
            // An empty name becomes null, so the null checks in Playing post nothing for that
            // sound.
            this.loopSound = loopSound != string.Empty ? loopSound : null;
            this.endSound = endSound != string.Empty ? endSound : null;
        }

        public int Count
        {
            get
            {
                return count;
            }

            private set
            {
                if (count != value)
                {
                    count = value;
                    // Only crossings of zero change Playing: 0 to 1 starts the loop, and 1 to 2
                    // posts nothing. Count has no lower bound; below zero Playing stays false.
                    Playing = count > 0;
                }
            }
        }

        public bool Playing
        {
            get
            {
                return playing;
            }

            private set
            {
                if (playing != value)
                {
                    playing = value;
                    if (playing)
                    {
                        // Start playing the loop sound.
                        if (loopSound != null)
                            EventManager.Instance.PostEvent(loopSound);
                    }
                    else
                    {
                        // Stop playing the loop sound.
                        if (loopSound != null)
                            EventManager.Instance.PostEvent(loopSound, EventAction.StopSound);

                        // Now that count became zero, play the end event.
                        if (!reseting && endSound != null)
                            EventManager.Instance.PostEvent(endSound);
                    }
                }
            }
        }

        public void Increment()
        {
            Count++;
        }

        public void Decrement()
        {
            Count--;
        }

        public void Reset()
        {
            // The flag makes the drop to zero stop the loop without posting the end sound. It is
            // cleared right after, so later decrements to zero still post it.
            reseting = true;
            Count = 0;
            reseting = false;
        }

        public void UpdatePauseState(bool pause)
        {
            // Pauses or resumes the loop and end sounds together, whatever the count.
            EventManager.Instance.PostEvent(loopSound, pause ? EventAction.PauseSound : EventAction.UnpauseSound);
            EventManager.Instance.PostEvent(endSound, pause ? EventAction.PauseSound : EventAction.UnpauseSound);
        }
    }
}
