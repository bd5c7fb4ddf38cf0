/*
 * Turns held direction actions into separate navigation steps with key-repeat timing. Each
 * getDirection call updates both axes. It reports the first step once the hold has lasted past
 * FIRST_ACTIVATION_DELAY on the timer, then one more step each time REACTIVATION_DELAY passes
 * while any direction stays held.
 */
using Priravia.Timers;
using InControl;
using Priravia.Engine.Core;

namespace Priravia.Engine.Control
{
    public class NavigationManager
    {
        private const float FIRST_ACTIVATION_DELAY = 0.05f;
        private const float REACTIVATION_DELAY = 0.200f;

        /// <summary>
        /// Restarted when navigation becomes active and after every step. Its TimeSinceStarted
        /// paces the steps.
        /// </summary>
        readonly Timer activationTimer = new NormalTimer(1f);

        NavigationAxis xAxis, yAxis;

        public NavigationManager(PlayerAction[] left, 
                                 PlayerAction[] right, 
                                 PlayerAction[] down, 
                                 PlayerAction[] up)
        {
            xAxis = new NavigationAxis(left, right);
            yAxis = new NavigationAxis(down, up);
        }

        // ------------------------------

        public int ActivationCount { get; private set; }

        bool active;
        public bool Active
        {
            get
            {
                return active;
            }

            // Becoming active restarts the timer. Becoming idle resets ActivationCount, so the
            // next hold again uses the short first delay.
            private set
            {
                if (active != value)
                {
                    active = value;

                    if (active)
                    {
                        activationTimer.Start();
                    }
                    else
                    {
                        ActivationCount = 0;
                    }
                }
            }
        }

        public Direction getDirection()
        {
            xAxis.Update();
            yAxis.Update();
            Active = xAxis.Active || yAxis.Active;

            if (Active)
            {
                // Example: when Right is first held, the call makes Active true and starts the
                // timer, so it returns null. Once more than 0.05 has elapsed, it returns Right and
                // restarts the timer; each later step then needs more than 0.2.
                if (activationTimer.TimeSinceStarted > (ActivationCount > 0 ? REACTIVATION_DELAY : FIRST_ACTIVATION_DELAY))
                {
                    activationTimer.Start();
                    ActivationCount++;

                    // Inside this branch at least one axis is active, so equal flags mean both are
                    // active, and the diagonal is picked from the two signs.
                    if (xAxis.Active == yAxis.Active)
                    {
                        return
                        (yAxis.Value == 1) ?
                        (xAxis.Value == 1 ? Direction.UpRight : Direction.UpLeft)
                        :
                        (xAxis.Value == 1 ? Direction.DownRight : Direction.DownLeft);
                    }
                    if (xAxis.Active)
                    {
                        return (xAxis.Value == 1) ? Direction.Right : Direction.Left;
                    }
                    return (yAxis.Value == 1) ? Direction.Up : Direction.Down;
                }
            }
            return null;
        }
    }
}
