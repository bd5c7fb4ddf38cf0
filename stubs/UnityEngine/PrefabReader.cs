// Stand-in for the Unity engine: builds a prefab (a template GameObject) from a plain JSON file.
//
// {
//   "name": "Root", "tag": "Untagged", "layer": 0, "active": true,
//   "position": [x, y, z], "rotation": [x, y, z] (Euler degrees, or one number: z), "scale": [x, y, z],
//   "components": [ { "type": "Namespace.TypeName", "fields": { "fieldName": value, ... } } ],
//   "children": [ { ...same shape... } ]
// }
//
// Every key is optional. A component type is found by full name (or simple name) in the loaded
// assemblies; a Transform type (RectTransform) replaces the object's Transform. The components that
// [RequireComponent] asks for are added when missing. A field (any access level, in the type or a
// base; else a settable property) takes: a number, string, bool, enum name, array or list, a struct
// as an array of its public fields in order (Vector2/3 [x, y(, z)], Color [r, g, b, a]) or as an
// object of named fields, a plain class as an object of named fields. A GameObject, Transform or
// other component field takes a path inside the prefab from its root ("" the root, "a/b" a
// descendant; "a/b:TypeName" a given component type there) or "prefab:Path" for another prefab
// (its root object, or that root's component of the field's type). Any other asset field (Sprite,
// Material, ...) takes a name, loaded as Resources.Load does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class PrefabReader
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>The template described by file, or null when there is no such file.</summary>
        internal static GameObject Read(string file)
        {
            if (!File.Exists(file)) return null;
            JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file), options))
            {
                List<(Component, JsonElement)> fields = new List<(Component, JsonElement)>();
                GameObject root = Build(document.RootElement, null, fields, file);
                // Fields last, so that paths can point anywhere in the prefab.
                foreach ((Component component, JsonElement values) in fields)
                {
                    foreach (JsonProperty value in values.EnumerateObject())
                    {
                        SetMember(component, value.Name, value.Value, root, file);
                    }
                }
                return root;
            }
        }

        private static GameObject Build(JsonElement element, Transform parent, List<(Component, JsonElement)> fields, string file)
        {
            GameObject gameObject = new GameObject(element.TryGetProperty("name", out JsonElement name) ? name.GetString() : "GameObject", true);
            if (element.TryGetProperty("tag", out JsonElement tag)) gameObject.tag = tag.GetString();
            if (element.TryGetProperty("layer", out JsonElement layer)) gameObject.layer = layer.GetInt32();
            if (element.TryGetProperty("active", out JsonElement active)) gameObject.isActive = active.GetBoolean();
            if (parent != null) gameObject.transform.AttachTo(parent);

            List<Component> listed = new List<Component>();
            if (element.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement entry in components.EnumerateArray())
                {
                    string typeName = entry.GetProperty("type").GetString();
                    Type type = FindType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        throw new InvalidDataException(file + ": unknown component type " + typeName);
                    }
                    Component component = gameObject.AttachNew(type);
                    listed.Add(component);
                    if (entry.TryGetProperty("fields", out JsonElement values)) fields.Add((component, values));
                }
            }
            foreach (Component component in listed) gameObject.AddRequiredComponents(component.GetType());

            Transform transform = gameObject.transform;
            if (element.TryGetProperty("position", out JsonElement position)) transform.localPosition = (Vector3)Convert(position, typeof(Vector3), null, file);
            if (element.TryGetProperty("rotation", out JsonElement rotation))
            {
                transform.localEulerAngles = rotation.ValueKind == JsonValueKind.Number ? new Vector3(0f, 0f, rotation.GetSingle()) : (Vector3)Convert(rotation, typeof(Vector3), null, file);
            }
            if (element.TryGetProperty("scale", out JsonElement scale)) transform.localScale = (Vector3)Convert(scale, typeof(Vector3), null, file);

            if (element.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray()) Build(child, transform, fields, file);
            }
            return gameObject;
        }

        // Sets a field (remembered so that Instantiate copies it) or else a settable property.
        private static void SetMember(object target, string name, JsonElement value, GameObject root, string file)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Members);
                if (field != null)
                {
                    field.SetValue(target, Convert(value, field.FieldType, root, file));
                    if (target is Component component) (component.prefabFields ??= new HashSet<FieldInfo>()).Add(field);
                    return;
                }
                PropertyInfo property = type.GetProperty(name, Members);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, Convert(value, property.PropertyType, root, file));
                    return;
                }
            }
            throw new InvalidDataException(file + ": " + target.GetType().FullName + " has no field " + name);
        }

        private static object Convert(JsonElement value, Type type, GameObject root, string file)
        {
            if (value.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return value.GetString();
            if (type == typeof(bool)) return value.GetBoolean();
            if (type.IsEnum)
            {
                return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString(), true) : Enum.ToObject(type, value.GetInt64());
            }
            if (type.IsPrimitive) return System.Convert.ChangeType(value.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return Reference(value.GetString(), type, root, file);
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(value.GetString(), type);
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, value.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in value.EnumerateArray()) array.SetValue(Convert(item, elementType, root, file), i++);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in value.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0], root, file));
                return list;
            }
            // A class whose constructor has only optional parameters is made with their defaults.
            object result = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance | BindingFlags.OptionalParamBinding, null, null, null);
            if (value.ValueKind == JsonValueKind.Array)
            {
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                int i = 0;
                foreach (JsonElement item in value.EnumerateArray())
                {
                    if (i >= fields.Length) throw new InvalidDataException(file + ": too many values for " + type.Name);
                    fields[i].SetValue(result, Convert(item, fields[i].FieldType, root, file));
                    i++;
                }
                return result;
            }
            if (value.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty member in value.EnumerateObject()) SetMember(result, member.Name, member.Value, root, file);
                return result;
            }
            throw new InvalidDataException(file + ": cannot read " + value + " as " + type.Name);
        }

        // An object or component of the prefab by path, or another prefab ("prefab:Path").
        private static object Reference(string reference, Type type, GameObject root, string file)
        {
            GameObject target;
            Type componentType = type;
            if (reference.StartsWith("prefab:"))
            {
                target = (GameObject)Resources.Load(reference.Substring("prefab:".Length), typeof(GameObject));
            }
            else
            {
                string path = reference;
                int colon = reference.LastIndexOf(':');
                if (colon >= 0)
                {
                    path = reference.Substring(0, colon);
                    componentType = FindType(reference.Substring(colon + 1));
                }
                target = root;
                foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
                {
                    if (part == ".") continue;
                    target = target.transform.children.Find(child => child.gameObject.name == part)?.gameObject;
                    if (target == null) break;
                }
            }
            if (target == null) throw new InvalidDataException(file + ": no object " + reference);
            if (type == typeof(GameObject)) return target;
            Component component = componentType == null ? null : target.GetComponent(componentType);
            if (component == null || !type.IsInstanceOfType(component)) throw new InvalidDataException(file + ": no " + type.Name + " at " + reference);
            return component;
        }

        // A type by full name, or else by simple name, in the loaded assemblies.
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                found = assembly.GetType(name);
                if (found != null) break;
            }
            if (found == null)
            {
                foreach (Assembly assembly in assemblies)
                {
                    Type[] candidates;
                    try { candidates = assembly.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { candidates = e.Types; }
                    found = Array.Find(candidates, t => t != null && t.Name == name);
                    if (found != null) break;
                }
            }
            if (found != null) types[name] = found;
            return found;
        }
    }
}
