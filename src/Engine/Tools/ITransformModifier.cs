using UnityEngine;

namespace Priravia.Engine.Tools
{
    /// <summary>
    /// A component that moves, scales or rotates its transform through a TransformModifier; the
    /// modifier reads these to decide whether the Rigidbody2D may drive the change.
    /// </summary>
    public interface ITransformModifier
    {
        Transform transform { get; }

        /// <summary>
        /// Set when the change must go to the transform even if a Rigidbody2D is present.
        /// </summary>
        bool IgnoreRigidBody { get; }

        /// <summary>
        /// True when the component runs its changes in the physics loop.
        /// </summary>
        bool RunInPhysicsLoop { get; }

        /// <summary>
        /// True while the component is changing its transform.
        /// </summary>
        bool ModifyingTransform { get; }

        T GetComponent<T>();

        T[] GetComponentsInParent<T>();
    }
}
