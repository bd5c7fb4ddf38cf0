/*
 * Runs one translating trap in three speed phases. Triggering an idle trap that has not moved
 * sends it out with its original settings. When that move ends at the far end, it is triggered
 * back with slow settings and Active is set. Once the trap's progress along its start-to-end
 * height drops below TRAP_LIMIT, FallFaster switches to fast settings and clears Active.
 */
using Priravia.Behaviours.Move;
using Priravia.Engine.Core;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Boss2TrapManager : SingletonMainBehaviourModule<Boss2TrapManager>
    {
        public const float TRAP_LIMIT = 0.5F;

        private const string TRAP = "Trap";
        private TranslatingObject trap;
        private MoveToSettings veryFastTrapSettings;
        private MoveToSettings fastTrapSettings;
        private MoveToSettings slowTrapSettings;

        protected override bool StartsActive()
        {
            return false;
        }

        public sealed override void Do1_Start()
        {
            // Takes the first object tagged "Trap"; its own settings are saved as the very fast
            // set before any are replaced.
            trap = Triggerable.GetObjectsWithTags(TRAP)[0].GetComponent<TranslatingObject>();
            trap.MoveTo.StopMoving += OnTrapMoveToComplete;

            veryFastTrapSettings = trap.MoveTo.GetSettings();
            fastTrapSettings = new MoveToSettings(0f, 0f, 2f, 0.75f, 6f, 2f);
            slowTrapSettings = new MoveToSettings(0f, 0f, 2f, 0.75f, 0.2f, 0.05f);
        }

        public sealed override void Do1_FixedUpdate()
        {
            if (GetLerpPosition() < TRAP_LIMIT)
            {
                FallFaster();
            }
        }

        /// <summary>
        /// Only a finished outward move, with Moved true, starts the slow return; the end of a
        /// return move does nothing here.
        /// </summary>
        private void OnTrapMoveToComplete()
        {
            if (trap.Moved)
            {
                trap.MoveTo.LoadSettings(slowTrapSettings);
                trap.OnTriggered();
                Active = true;
            }
        }

        public sealed override void OnTriggered()
        {
            // Ignored while the trap moves or is away from the start, so repeated triggers cannot
            // restart it.
            if (!trap.MoveTo.Moving && !trap.Moved)
            {
                trap.MoveTo.LoadSettings(veryFastTrapSettings);
                trap.OnTriggered();
            }
        }

        /// <summary>
        /// Example: start y 0, end y 10, current y 4 gives 0.4, below 0.5. InverseLerp clamps the
        /// result to the range 0 to 1.
        /// </summary>
        public float GetLerpPosition()
        {
            return Mathf.InverseLerp(trap.StartPosition.y, trap.EndPosition.y, trap.transform.position.y);
        }

        public void FallFaster()
        {
            // Reverses the trap only if it is still at the far end; the fast settings are loaded
            // in either case.
            if (trap.Moved)
            {
                trap.OnTriggered();
            }

            trap.MoveTo.LoadSettings(fastTrapSettings);
            Active = false;
        }
    }
}
