/*
 * Sets a 2D angle through the rigid body when the inherited CanUseRigidBody check allows it, and
 * otherwise on the transform.
 */
using UnityEngine;
using Priravia.Engine.Core;

namespace Priravia.Engine.Tools
{
    public class RotationModifier : TransformModifier<IRotationModifier, float>
    {
        public RotationModifier(IRotationModifier component) : base(component)
        { }

        public override sealed void Set(float value, bool absolute = false)
        {
            if (CanUseRigidBody())
            {
                // MoveRotation is given an absolute angle, so a relative value is converted with
                // RelativeToAbsoluteAngle first.
                rigidBody.MoveRotation(absolute ? value : transform.RelativeToAbsoluteAngle(value));
            }
            else
            {
                // absolute selects the global angle; otherwise the value is written as the local
                // angle.
                if (absolute)
                    transform.SetGlobalAngle(value);
                else
                    transform.SetLocalAngle(value);
            }
        }
    }
}
