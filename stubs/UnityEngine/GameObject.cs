// Stand-in for the Unity engine: GameObject, a named node of the scene holding components.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // The components in the order they were added; the Transform is always the first.
        internal readonly List<Component> components = new List<Component>();

        // The object's own active flag (activeSelf).
        internal bool isActive = true;

        // A prefab loaded by Resources: a template that is in no scene and gets no messages.
        internal bool isTemplate;

        // The scene the object belongs to (null for a template).
        internal SceneData scene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            isTemplate = template;
            Transform t = new Transform { gameObject = this };
            components.Add(t);
            transform = t;
            if (!template) EngineLoop.Register(this);
        }

        public Transform transform { get; internal set; }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        /// <summary>Active itself and under active parents (a template never is).</summary>
        public bool activeInHierarchy => !isTemplate && ActiveInTree;

        // Active itself and under active parents, templates included (used by the lookups).
        internal bool ActiveInTree => isActive && (transform.parent == null || transform.parent.gameObject.ActiveInTree);

        /// <summary>Sets the object's own active flag; the components that become active or
        /// inactive get Awake/OnEnable or OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (isActive == value) return;
            isActive = value;
            EngineLoop.Refresh(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Adds a component of type T, after the components its [RequireComponent]
        /// attributes ask for; on an active object it gets Awake then OnEnable.</summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        private Component AddComponent(Type type)
        {
            AddRequiredComponents(type);
            Component component = AttachNew(type);
            if (!isTemplate) EngineLoop.RefreshComponent(component);
            return component;
        }

        // Adds the components that type requires and that are missing.
        internal void AddRequiredComponents(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type required = require.requiredComponent;
                if (!required.IsAbstract && GetComponent(required) == null) AddComponent(required);
            }
        }

        // Creates a component of that type on this object, without messages. A Transform type
        // replaces the object's Transform, keeping its place in the hierarchy.
        internal Component AttachNew(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            if (component is Transform newTransform)
            {
                if (type.IsInstanceOfType(transform)) return transform;
                transform.ReplaceBy(newTransform);
                components[0] = newTransform;
                transform.destroyed = true;
                transform = newTransform;
                return newTransform;
            }
            components.Add(component);
            return component;
        }

        private Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component)) return component;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T t) return t;
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component component in components)
            {
                if (component is T t) result.Add(t);
            }
            return result.ToArray();
        }

        /// <summary>The first T on this object or its descendants, active ones only.</summary>
        public T GetComponentInChildren<T>()
        {
            List<T> result = new List<T>();
            CollectInChildren(result);
            return result.Count > 0 ? result[0] : default;
        }

        /// <summary>Every T on this object and its descendants (depth first), active ones only.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> result = new List<T>();
            CollectInChildren(result);
            return result.ToArray();
        }

        /// <summary>Fills results (cleared first) with every T on this object and its active descendants.</summary>
        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            CollectInChildren(results);
        }

        private void CollectInChildren<T>(List<T> result)
        {
            if (!ActiveInTree) return;
            foreach (Component component in components)
            {
                if (component is T t) result.Add(t);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectInChildren(result);
            }
        }

        /// <summary>Every T on this object and its parents up to the root, active ones only.</summary>
        public T[] GetComponentsInParent<T>()
        {
            List<T> result = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.ActiveInTree) continue;
                foreach (Component component in t.gameObject.components)
                {
                    if (component is T found) result.Add(found);
                }
            }
            return result.ToArray();
        }

        /// <summary>The first active object with that tag, or null.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject gameObject in EngineLoop.Objects)
            {
                if (gameObject.activeInHierarchy && gameObject.tag == tag) return gameObject;
            }
            return null;
        }

        /// <summary>Every active object with that tag.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject gameObject in EngineLoop.Objects)
            {
                if (gameObject.activeInHierarchy && gameObject.tag == tag) result.Add(gameObject);
            }
            return result.ToArray();
        }

        // Moves this object and its descendants to a scene.
        internal void SetScene(SceneData target)
        {
            scene = target;
            foreach (Transform child in transform.children)
            {
                child.gameObject.SetScene(target);
            }
        }
    }
}
