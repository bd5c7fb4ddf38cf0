// Stand-in for the Unity engine: Transform, a GameObject's place in the hierarchy (parent,
// children, and local position/rotation/scale composed into world ones).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Quaternion localRotationValue = Quaternion.identity;
        private Transform parentValue;

        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>Setting it is SetParent(value) (the world position stays).</summary>
        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value); }
        }

        public int childCount => children.Count;

        /// <summary>The direct children, in order (a copy, so the loop may move them).</summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 localPosition { get; set; } = Vector3.zero;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotationValue = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation => parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue;

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { SetRotation(Quaternion.Euler(value)); }
        }

        /// <summary>The scale in the world: the local scales multiplied up the hierarchy.</summary>
        public Vector3 lossyScale => parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);

        /// <summary>A point from this transform's local space to the world.</summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPosition + localRotationValue * Vector3.Scale(localScale, point);
            return parentValue == null ? inParent : parentValue.TransformPoint(inParent);
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        /// <summary>A point from the world to this transform's local space.</summary>
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentValue != null) point = parentValue.InverseTransformPoint(point);
            Vector3 local = Quaternion.Inverse(localRotationValue) * (point - localPosition);
            return new Vector3(Divide(local.x, localScale.x), Divide(local.y, localScale.y), Divide(local.z, localScale.z));
        }

        /// <summary>A vector from local space to the world (rotated and scaled, not moved).</summary>
        public Vector3 TransformVector(Vector3 vector) => TransformPoint(vector) - TransformPoint(Vector3.zero);

        /// <summary>A vector from the world to local space (rotated and scaled back, not moved).</summary>
        public Vector3 InverseTransformVector(Vector3 vector) => InverseTransformPoint(vector) - InverseTransformPoint(Vector3.zero);

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            SetRotation(rotation);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>
        /// Moves this transform under parent (null: to the scene root). With worldPositionStays the
        /// world position, rotation and scale are kept, otherwise the local ones. The object joins
        /// the parent's scene, gets the activation messages its new place implies, and every
        /// awoken component below gets OnTransformParentChanged.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentValue) return;
            for (Transform t = parent; t != null; t = t.parentValue)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make a transform the child of itself or of one of its children.");
                    return;
                }
            }

            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;

            parentValue?.children.Remove(this);
            parentValue = parent;
            if (parent != null)
            {
                parent.children.Add(this);
                if (parent.gameObject.scene != gameObject.scene) gameObject.SetScene(parent.gameObject.scene);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                SetRotation(worldRotation);
                if (parent != null)
                {
                    Vector3 parentScale = parent.lossyScale;
                    worldScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
                }
                localScale = worldScale;
            }

            EngineLoop.ParentChanged(this);
        }

        private void SetRotation(Quaternion worldRotation)
        {
            localRotationValue = parentValue == null ? worldRotation : Quaternion.Inverse(parentValue.rotation) * worldRotation;
        }

        private static float Divide(float value, float by) => by == 0f ? 0f : value / by;

        // Copies the local position, rotation and scale of source (Instantiate).
        internal void CopyLocal(Transform source)
        {
            localPosition = source.localPosition;
            localRotationValue = source.localRotationValue;
            localScale = source.localScale;
        }

        // Puts this transform under parent with no message (building a copy or a prefab).
        internal void AttachTo(Transform parent)
        {
            parentValue = parent;
            parent.children.Add(this);
        }

        // Gives this transform's place (local values, parent, children) to replacement.
        internal void ReplaceBy(Transform replacement)
        {
            replacement.CopyLocal(this);
            replacement.parentValue = parentValue;
            if (parentValue != null) parentValue.children[parentValue.children.IndexOf(this)] = replacement;
            foreach (Transform child in children)
            {
                child.parentValue = replacement;
                replacement.children.Add(child);
            }
            children.Clear();
            parentValue = null;
        }

        // Takes this transform out of its parent's children (destruction).
        internal void Detach()
        {
            parentValue?.children.Remove(this);
            parentValue = null;
        }
    }
}
