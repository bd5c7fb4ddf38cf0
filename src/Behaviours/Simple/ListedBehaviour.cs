/*
 * Base for components that keep every awakened instance of T in a shared static list, exposed
 * read-only and with a random pick. Subclasses put their setup and teardown in Do1_Awake and
 * Do1_OnDestroy instead of Awake and OnDestroy.
 */
using System.Collections.Generic;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
	public abstract class ListedBehaviour<T> : MonoBehaviour where T : ListedBehaviour<T>
	{
		private static readonly List<T> instances = new List<T>();
		/// <summary>
		/// A live read-only view of the list, so it shows later additions and removals.
		/// </summary>
		public static readonly IList<T> Instances = instances.AsReadOnly();

		public static T GetRandomInstance()
		{
			return instances.RandomElement();
		}

		protected void Awake()
		{
			instances.Add((T)this);
			Do1_Awake();
		}

		protected void OnDestroy()
		{
			instances.Remove((T)this);
			Do1_OnDestroy();
		}

		protected virtual void Do1_Awake() { }

		protected virtual void Do1_OnDestroy() { }

	}
}
