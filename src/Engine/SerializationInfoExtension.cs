/*
 * Extension methods on SerializationInfo that store values under their generic type and read them
 * back with a fallback when a name is missing. HasInfo scans the entries for an exact,
 * case-sensitive name match. Each TryGet variant calls HasInfo first and only then calls GetValue
 * with typeof(T) and casts the result. A missing name therefore gives a new object, default(T), a
 * supplied value, a computed value or a skipped callback, instead of the exception GetValue throws
 * for an unknown name.
 */
using System.Runtime.Serialization;
using Priravia.Engine.Core;

namespace Priravia.Engine
{
    public static class SerializationInfoExtension
    {
        public static void SetValue<T>(this SerializationInfo info, string name, T value)
        {
            // Passing typeof(T), not the runtime type of value, records the declared type, so a
            // null value can still be stored.
            info.AddValue(name, value, typeof(T));
        }

        public static bool HasInfo(this SerializationInfo info, string name)
        {
            SerializationEntry entry;
            SerializationInfoEnumerator enumerator = info.GetEnumerator();

            // This is a linear scan, and every TryGet call repeats it, so reading n names from n
            // entries costs about n² comparisons.
            while (enumerator.MoveNext())
            {
                entry = enumerator.Current;
                if (entry.Name == name)
                    return true;
            }

            return false;
        }

        public static T TryGetValueOrNew<T>(this SerializationInfo info, string name) where T : new()
        {
            if (info.HasInfo(name))
                return (T)info.GetValue(name, typeof(T));
            else
                return new T();
        }

        public static T TryGetValueOrDefault<T>(this SerializationInfo info, string name)
        {
            if (info.HasInfo(name))
                return (T)info.GetValue(name, typeof(T));
            else
                return default(T);
        }

        public static T TryGetValueOrDefault<T>(this SerializationInfo info, string name, T defaultValue)
        {
            if (info.HasInfo(name))
                return (T)info.GetValue(name, typeof(T));
            else
                return defaultValue;
        }

        /// <summary>
        /// getDefault runs only when the name is absent, so a costly default is never built for a
        /// value that exists.
        /// </summary>
        public static T TryGetValueOrDefault<T>(this SerializationInfo info, string name, GameEngineFunction<T> getDefault)
        {
            if (info.HasInfo(name))
                return (T)info.GetValue(name, typeof(T));
            else
                return getDefault();
        }

        /// <summary>
        /// When the name is absent, action is not called at all.
        /// </summary>
        public static void TryGetValueOrSkip<T>(this SerializationInfo info, string name, GameEngineAction<T> action)
        {
            if (info.HasInfo(name))
                action((T)info.GetValue(name, typeof(T)));
        }

        /// <summary>
        /// Has no HasInfo check, so a missing name surfaces as the SerializationException thrown by
        /// GetValue.
        /// </summary>
        public static T UnsafeGetValue<T>(this SerializationInfo info, string name)
        {
            return (T)info.GetValue(name, typeof(T));
        }
    }
}
