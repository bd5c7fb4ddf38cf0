using UnityEngine;

using Priravia.Behaviours.Move;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// A physical rotating object. Rotates by the given angle when it gets triggered, and
    /// back to its first angle when it gets triggered again.
    /// </summary>
    
    [RequireComponent(typeof(RotateTo))]
    public class RotatingObject : MovingObject
    {
        #region Editor Settings
        [SerializeField]
        private float rotateAngle;
        #endregion
        private RotateTo rotateTo;
        private float startAngle;
        private float endAngle;

        #region CodedBehaviour overrides
        protected sealed override void Do2_Awake() {
            rotateTo = GetComponent<RotateTo>();

            // We don't want to end the rotation at the opposite of the right angle so we need the start and end points as outself variables
            startAngle = rotateTo.Angle;
            // Both ends are fixed absolute angles taken once at Awake, so repeated triggers swing
            // between the same two angles rather than adding rotateAngle each time.
            endAngle = startAngle + rotateAngle;

            // We just need to be informed of the end of the movement.
            rotateTo.RotationComplete += OnStopMoving;
        }
        #endregion

        #region MovingObject overrides
        protected sealed override void Do1_OnTriggered()
        {
            rotateTo.RotateToward(Moved ? endAngle : startAngle);
        }
            
        protected sealed override void Do1_OnTriggeredInstantly()
        {
            // Snaps to the target angle and cancels any rotation still under way.
            rotateTo.Angle = Moved ? endAngle : startAngle;
            rotateTo.StopRotate();
        }
        #endregion
    }
}
