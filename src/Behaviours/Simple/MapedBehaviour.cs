/*
 * Base for components registered under the key from GetKey in a static dictionary, one per closed
 * type, and fetched with Get. An instance whose key is already taken is logged, left out, and
 * never runs Do1_Awake. Destroying it leaves the first entry in place.
 */
using System.Collections.Generic;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
	public abstract class MapedBehaviour<K, V> : MonoBehaviour, IDictionaryValue<K> where V : MapedBehaviour<K, V>
	{
		protected static readonly Dictionary<K, V> instances = new Dictionary<K, V>();

		public static V Get(K key)
		{
			// Throws KeyNotFoundException for an unknown key, and BouPosition.SafeGet wraps a
			// tolerant lookup.
			return instances[key];
		}

		/// <summary>
		/// GetKey must return the same key in Awake and OnDestroy, because removal looks the entry
		/// up by key again.
		/// </summary>
		protected void Awake()
		{
			if (!instances.ContainsKey(GetKey()))
			{
				instances.Add((V)this);
				Do1_Awake();
			}
			else
			{
				Debug.LogError(GetType().Name + " dictionary already contains a value with key '" + GetKey() + "'.");
			}
		}

		protected virtual void Do1_Awake() { }

		protected void OnDestroy()
		{
			// Removes by key only when this object is the one registered under that key.
			V registered;
			if (instances.TryGetValue(GetKey(), out registered) && ReferenceEquals(registered, this))
				instances.Remove(GetKey());
			Do1_OnDestroy();
		}

		protected virtual void Do1_OnDestroy() { }

		public abstract K GetKey();

	}
}
