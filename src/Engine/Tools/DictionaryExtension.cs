using System.Collections.Generic;

namespace Priravia.Engine.Tools
{
    public static class DictionaryExtension
    {
        /// <summary>
        /// Adds a value under its own key.
        /// </summary>
        public static void Add<K, V>(this Dictionary<K, V> dictionary, V value) where V : IDictionaryValue<K>
        {
            dictionary.Add(value.GetKey(), value);
        }

        /// <summary>
        /// Adds the key, or replaces its value when it is already there.
        /// </summary>
        public static void SetValue<K, V>(this Dictionary<K, V> dictionary, K key, V value)
        {
            dictionary[key] = value;
        }
    }
}
