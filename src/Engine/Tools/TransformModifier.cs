/*
 * Base for helpers that change a transform for an ITransformModifier component T, applying values
 * of type V through Set. The constructor captures the component's transform and Rigidbody2D and
 * collects the other T components on the object and its parents.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Priravia.Engine.Tools 
{
    public abstract class TransformModifier<T, V> where T : ITransformModifier
    {
        #region Data
        protected readonly T component;
        protected readonly Transform transform;
        protected readonly Rigidbody2D rigidBody;
        protected readonly List<T> otherComponents = new List<T>();
        #endregion

        #region Constructor
        protected TransformModifier(T component)
        {
            this.component = component;
            this.transform = component.transform;
            this.rigidBody = component.GetComponent<Rigidbody2D>();
            this.UpdateHierarchy();
        }
        #endregion

        #region Methods
        /// <summary>
        /// The list is cached, so call again after reparenting or adding modifiers;
        /// GetComponentsInParent includes the object itself, hence the ReferenceEquals skip.
        /// </summary>
        public void UpdateHierarchy()
        {
            otherComponents.Clear();

            if (rigidBody != null)
            {
                foreach (T otherComponent in component.GetComponentsInParent<T>())
                {
                    if (!ReferenceEquals(otherComponent, component))
                    {
                        otherComponents.Add(otherComponent);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false, with a warning, when another listed modifier is currently modifying the
        /// transform; a missing rigid body, IgnoreRigidBody, RunInPhysicsLoop off or the Default
        /// layer also rule it out.
        /// </summary>
        protected bool CanUseRigidBody()
        {
            if (rigidBody != null && !component.IgnoreRigidBody && component.RunInPhysicsLoop && transform.gameObject.layer != (int)Layer.Default)
            {
                foreach (T otherComponent in otherComponents)
                {
                    if (otherComponent.ModifyingTransform)
                    {
                        Debug.LogWarningFormat("Multiple ITransformModifier components detected on object '{0}' and its parents, RigidBody2D won't be used.", transform.name);
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public abstract void Set(V value, bool absolute = false);
        #endregion
    }
}
