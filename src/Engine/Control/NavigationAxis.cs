/*
 * Reduces two groups of actions, one for each direction, to a single axis value of -1, 0 or +1.
 * Update refreshes the value, and Active and Value expose it.
 */
using UnityEngine;
using InControl;

namespace Priravia.Engine.Control
{
    public class NavigationAxis
    {
        public bool Active { get; private set; }
        public int Value { get; private set; }

        // --------------------------------

        private readonly PlayerAction[] negative;
        private readonly PlayerAction[] positive;

        public NavigationAxis(PlayerAction[] negative, PlayerAction[] positive)
        {
            this.negative = negative;
            this.positive = positive;
        }

        // -----------------------------

        public void Update()
        {
            bool negativeActive = false;
            bool positiveActive = false;

            // Any held action in a group counts, and the scan stops at the first one found.
            foreach (PlayerAction negativeAction in negative)
            {
                if (negativeAction.IsPressed)
                {
                    negativeActive = true;
                    break;
                }
            }

            foreach (PlayerAction negativeAction in positive)
            {
                if (negativeAction.IsPressed)
                {
                    positiveActive = true;
                    break;
                }
            }

            // Holding both sides cancels out, so Active is true only when exactly one side is
            // held. For example, Left and Right together give Active false and Value 0, while
            // Right alone gives +1.
            Active = negativeActive != positiveActive;
            Value = Active ? (positiveActive ? 1 : -1) : 0;
        }
    }
}
