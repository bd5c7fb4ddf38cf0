/*
 * Combines a keyed registry like MapedBehaviour with a single Instance. Every instance with a new
 * key goes into the dictionary, and IsValidNewInstance decides whether it also becomes Instance;
 * by default it always does, so the last one awakened wins. Destroying the current Instance sets
 * it to null without promoting another.
 */
using UnityEngine;
using System.Collections.Generic;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.Simple
{
	[DisallowMultipleComponent]
	public abstract class MapedSingletonBehaviour<K, V> : MonoBehaviour, IDictionaryValue<K> where V : MapedSingletonBehaviour<K, V>
	{
		protected static readonly Dictionary<K, V> instances = new Dictionary<K, V>();

		public static V Instance { get; private set; }
		public static V Get(K key) { return instances[key]; }
		public static bool Destroyed { get { return Instance == null; } }
		public static GameObject GameObject { get { return Instance.gameObject; } }

		protected void Awake()
		{
			if (!instances.ContainsKey(GetKey()))
			{
				instances.Add((V)this);

				// Runs after the dictionary add, so an override can compare itself with the
				// current Instance, as CameraTarget does.
				if (IsValidNewInstance())
				{
					Instance = (V)this;
				}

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
			// Only the chosen instance clears Instance when destroyed.
			if (ReferenceEquals(Instance, this))
			{
				Instance = null;
			}
			V registered;
			if (instances.TryGetValue(GetKey(), out registered) && ReferenceEquals(registered, this))
			{
				instances.Remove(GetKey());
			}
			Do1_OnDestroy();
		}

		protected virtual void Do1_OnDestroy() { }

		/// <summary>
		/// Makes this object Instance regardless of IsValidNewInstance.
		/// </summary>
		public void SetInstance()
		{
			Instance = (V)this;
		}

		public virtual bool IsValidNewInstance() { return true; }

		public abstract K GetKey();

	}
}
