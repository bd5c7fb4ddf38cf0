/*
 * Keeps moving-object sounds paused while this module is not running, passing the negated Running
 * flag from its running-state hook.
 */
namespace Priravia.Behaviours.Main
{
    public class MovingObjectsManager : MainBehaviourModule
    {
        protected override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_OnRunningUpdate()
        {
            MovingObject.UpdatePauseState(!Running);
        }
    }
}
