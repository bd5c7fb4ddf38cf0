/*
 * Fades an object's local 2D position between two serialized points. Writes go through the
 * PositionModifier built in Awake, or straight to the transform if there is none yet. Reads always
 * come from the local position. ModifyingTransform reports true while a fade is running, and a
 * parent change tells the modifier to refresh its view of the hierarchy.
 */
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Fading
{
    /// <summary>
    /// A fade that increases or decreases the local position of a transform.
    /// </summary>
    [DisallowMultipleComponent]
    public class PositionFade : AbstractVector2Fade, IPositionModifier
    {
        [SerializeField]
        private Vector2 minValue;

        [SerializeField]
        private Vector2 maxValue;

        [SerializeField, Tooltip("If true, the object will be moved using its transform, even if it has a RigidBody component.")]
        private bool ignoreRigidBody;

        private PositionModifier positionModifier;

        public override Vector2 MinValue
        {
            get { return minValue; }
            set { minValue = value; }
        }

        public override Vector2 MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }

        public override Vector2 CurrentValue
        {
            get { return transform.localPosition; }
            set
            {
                // positionModifier is null until Do2_Awake runs, so a write made earlier sets the
                // transform directly.
                if (positionModifier != null)
                    positionModifier.Set(value, false);
                else
                    transform.SetLocalPosition2D(value);
            }
        }

        public bool IgnoreRigidBody
        {
            get { return ignoreRigidBody; }
        }

        public bool ModifyingTransform
        {
            get { return IsFading(); }
        }

        protected sealed override void Do2_Awake()
        {
            // The modifier is created once here and kept for the component's life;
            // OnTransformParentChanged relies on it being non-null.
            positionModifier = new PositionModifier(this);
        }

        protected void OnTransformParentChanged()
        {
            positionModifier.UpdateHierarchy();
        }
    }
}
