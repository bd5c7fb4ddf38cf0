/*
 * Base for class-based enumerations: each subclass instance records itself in per-type lookups by
 * name and index as it is constructed. The static constructor forces T's own static initializer to
 * run so its instances exist before any lookup. Get falls back to the first constructed instance,
 * logging an error, for unknown names or indices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Engine.Options
{
	public abstract class Enumeration<T> where T : Enumeration<T>
	{
		public int Index { get; private set; }
		public string Name { get; private set; }

		public static readonly IList<T> List;

		private static readonly Dictionary<string, T> byName = new Dictionary<string, T>();
		private static readonly Dictionary<int, T> byIndex = new Dictionary<int, T>();
		private static readonly List<T> list = new List<T>();

		static Enumeration()
		{
			List = list.AsReadOnly();
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
		}

		protected Enumeration(int index, string name)
		{
			Index = index;
			Name = name;
			// A repeated name or index makes Dictionary.Add throw.
			byName.Add(name, (T)this);
			byIndex.Add(index, (T)this);
			list.Add((T)this);
		}

		public static T Get(string str)
		{
			T obj;
			if (!byName.TryGetValue(str, out obj))
			{
				obj = list[0];
				Debug.LogError("Unknown " + obj.GetType().Name + " name: " + str + ". Returning default: " + obj + ".");
			}
			return obj;
		}

		public static T Get(int index)
		{
			T obj;
			if (!byIndex.TryGetValue(index, out obj))
			{
				obj = list[0];
				Debug.LogError("Unknown " + obj.GetType().Name + " index: " + index + ". Returning default: " + obj + ".");
			}
			return obj;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
