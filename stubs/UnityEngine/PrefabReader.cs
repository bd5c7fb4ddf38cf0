// Stand-in for the Unity engine: builds a prefab (a template GameObject) from a plain JSON file.
//
// {
//   "name": "Root", "tag": "Untagged", "layer": "LayerName",
//   "components": [ { "type": "Namespace.TypeName", "fields": { "fieldName": value, ... } } ],
//   "children": [ { ...same shape... } ]
// }
//
// Every key is optional. A component type is found by full name (or simple name) in the loaded
// assemblies; a Transform type (RectTransform) replaces the object's Transform. The components that
// [RequireComponent] asks for are added when missing. A field (any access level, in the type or a
// base; or else a settable property, such as a collider's isTrigger or size) takes: a number,
// string, bool, enum name, array, a struct as an array of its public fields in order
// (Color [r, g, b, a]), a struct or class as an object of named fields, and an asset
// (Material, AudioMixer, ...) a name, loaded as Resources.Load does. An Animator's entry may also
// list its state behaviours, "behaviours": [ { "type": ..., "state": "StateName", "fields": { ... } } ],
// and the triggers that lead to a state of another name, "transitions": { "Trigger": "StateName" }.
// Instantiate copies, on the game's components, the fields Unity saves (public or [SerializeField]).
using System;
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
                return Build(document.RootElement, null, file);
            }
        }

        private static GameObject Build(JsonElement element, Transform parent, string file)
        {
            GameObject gameObject = new GameObject(element.TryGetProperty("name", out JsonElement name) ? name.GetString() : "GameObject", true);
            if (element.TryGetProperty("tag", out JsonElement tag)) gameObject.tag = tag.GetString();
            if (element.TryGetProperty("layer", out JsonElement layer)) gameObject.layer = LayerMask.NameToLayer(layer.GetString());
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
                    if (entry.TryGetProperty("fields", out JsonElement fields)) SetFields(component, fields, file);
                    if (component is Animator animator) SetStates(animator, entry, file);
                }
            }
            foreach (Component component in listed) gameObject.AddRequiredComponents(component.GetType());

            if (element.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray()) Build(child, gameObject.transform, file);
            }
            return gameObject;
        }

        private static void SetStates(Animator animator, JsonElement entry, string file)
        {
            if (entry.TryGetProperty("behaviours", out JsonElement behaviours))
            {
                foreach (JsonElement item in behaviours.EnumerateArray())
                {
                    StateMachineBehaviour behaviour = (StateMachineBehaviour)Activator.CreateInstance(FindType(item.GetProperty("type").GetString()));
                    if (item.TryGetProperty("fields", out JsonElement fields)) SetFields(behaviour, fields, file);
                    animator.AddBehaviour(behaviour, item.TryGetProperty("state", out JsonElement state) ? state.GetString() : null);
                }
            }
            if (entry.TryGetProperty("transitions", out JsonElement transitions))
            {
                foreach (JsonProperty transition in transitions.EnumerateObject()) animator.AddTransition(transition.Name, transition.Value.GetString());
            }
        }

        private static void SetFields(object target, JsonElement values, string file)
        {
            foreach (JsonProperty value in values.EnumerateObject())
            {
                FieldInfo field = null;
                PropertyInfo property = null;
                for (Type type = target.GetType(); field == null && property == null && type != null; type = type.BaseType)
                {
                    field = type.GetField(value.Name, Members);
                    property = type.GetProperty(value.Name, Members);
                }
                if (field != null) field.SetValue(target, Convert(value.Value, field.FieldType, file));
                else if (property != null && property.CanWrite) property.SetValue(target, Convert(value.Value, property.PropertyType, file));
                else throw new InvalidDataException(file + ": " + target.GetType().FullName + " has no field " + value.Name);
            }
        }

        private static object Convert(JsonElement value, Type type, string file)
        {
            if (type == typeof(string)) return value.GetString();
            if (type == typeof(bool)) return value.GetBoolean();
            if (type.IsEnum) return Enum.Parse(type, value.GetString(), true);
            if (type.IsPrimitive) return System.Convert.ChangeType(value.GetDouble(), type, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(value.GetString(), type);
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, value.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in value.EnumerateArray()) array.SetValue(Convert(item, elementType, file), i++);
                return array;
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
                    fields[i].SetValue(result, Convert(item, fields[i].FieldType, file));
                    i++;
                }
                return result;
            }
            if (value.ValueKind == JsonValueKind.Object)
            {
                SetFields(result, value, file);
                return result;
            }
            throw new InvalidDataException(file + ": cannot read " + value + " as " + type.Name);
        }

        // A type by full name, or else by simple name, in the loaded assemblies.
        private static Type FindType(string name)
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
