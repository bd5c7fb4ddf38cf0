// Stand-in for the Unity engine: the copying behind Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static readonly Assembly engineAssembly = typeof(Object).Assembly;

        /// <summary>
        /// Copies original with its children and components into the active scene. The copies get
        /// Awake and OnEnable last.
        /// </summary>
        internal static GameObject CloneHierarchy(GameObject original)
        {
            // Each original object and component to its copy.
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component source) CopyFields(source, (Component)pair.Value, map);
            }
            EngineLoop.Refresh(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.isActive = source.isActive;
            map[source] = copy;
            foreach (Component component in source.components)
            {
                map[component] = copy.AttachNew(component.GetType());
            }
            copy.transform.CopyLocal(source.transform);
            if (parent != null) copy.transform.AttachTo(parent);
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        // Copies the fields of a component: every field of an engine stand-in type; for the game's
        // types the fields Unity saves (public or [SerializeField], not [NonSerialized], of a saved
        // type).
        private static void CopyFields(Component source, Component copy, Dictionary<object, object> map)
        {
            if (source is Behaviour behaviour) ((Behaviour)copy).SetEnabledSilently(behaviour.enabled);
            for (Type type = source.GetType(); !IsCoreType(type); type = type.BaseType)
            {
                bool engineType = type.Assembly == engineAssembly;
                foreach (FieldInfo field in type.GetFields(InstanceFields))
                {
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    bool saved = ((field.IsPublic && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)) || field.IsDefined(typeof(SerializeField), false))
                        && IsSavedType(field.FieldType);
                    if (engineType || saved)
                    {
                        field.SetValue(copy, CopyValue(field.GetValue(source), map, 0));
                    }
                }
            }
        }

        // The field types Unity saves: numbers, strings, enums, engine objects, the engine's own
        // types and [Serializable] ones, and arrays and lists of those.
        private static bool IsSavedType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSavedType(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSavedType(type.GetGenericArguments()[0]);
            return !type.IsAbstract && !type.IsGenericType && (type.Assembly == engineAssembly || type.IsDefined(typeof(SerializableAttribute), false));
        }

        private static bool IsCoreType(Type type) =>
            type == typeof(Transform) || type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component) || type == typeof(Object) || type == typeof(object);

        /// <summary>A field-by-field copy of an object that is neither a GameObject nor a Component.</summary>
        internal static Object CloneObject(Object original)
        {
            Object copy = (Object)memberwiseClone.Invoke(original, null);
            CopyAllFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
            copy.destroyed = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static void CopyAllFields(object source, object copy, Dictionary<object, object> map, int depth)
        {
            for (Type type = source.GetType(); type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(InstanceFields))
                {
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    field.SetValue(copy, CopyValue(field.GetValue(source), map, depth));
                }
            }
        }

        // A value for the copy: engine objects from the copied hierarchy become their copies,
        // arrays, lists and dictionaries are copied, and so are plain serializable objects and the
        // engine stand-in's own plain objects; anything else is shared.
        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object engineObject) return map.TryGetValue(engineObject, out object mapped) ? mapped : engineObject;
            Type type = value.GetType();
            if (type.IsValueType || value is string || value is Delegate || depth > 8) return value;
            if (value is Array array && array.Rank == 1)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in (IDictionary)value) copy[CopyValue(entry.Key, map, depth + 1)] = CopyValue(entry.Value, map, depth + 1);
                return copy;
            }
            if (type.Assembly == engineAssembly || (type.IsDefined(typeof(SerializableAttribute), false) && !type.FullName.StartsWith("System.")))
            {
                object copy = memberwiseClone.Invoke(value, null);
                CopyAllFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
