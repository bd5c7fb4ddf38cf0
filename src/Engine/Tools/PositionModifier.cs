/*
 * Sets a 2D position through the rigid body when the inherited CanUseRigidBody check allows it,
 * and otherwise on the transform.
 */
using UnityEngine;
using Priravia.Engine.Core;

namespace Priravia.Engine.Tools
{
    public class PositionModifier : TransformModifier<IPositionModifier, Vector2>
    {
        public PositionModifier(IPositionModifier component) : base(component)
        { }

        public override sealed void Set(Vector2 value, bool absolute = false)
        {
            if (CanUseRigidBody())
            {
                // MovePosition is given a world position, so a relative value is converted with
                // RelativeToAbsolutePos first.
                rigidBody.MovePosition(absolute ? value : transform.RelativeToAbsolutePos(value));
            }
            else
            {
                // absolute selects the global position; otherwise the value is written as the
                // local position.
                if (absolute)
                    transform.SetGlobalPosition2D(value);
                else
                    transform.SetLocalPosition2D(value);
            }
        }
    }
}
