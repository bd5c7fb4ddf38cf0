// Stand-in for the InControl input library: the array helper that code using InControl calls (array.Contains).
using System;

namespace InControl
{
	public static class ArrayExtensions
	{
		public static bool Contains<T>(this T[] array, T value)
		{
			return Array.IndexOf(array, value) >= 0;
		}
	}
}
