using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Behaviours.AttackPatterns
{
	/// <summary>
	/// A numbered set of patterns: the patterns found among this object's children, in hierarchy
	/// order.
	/// </summary>
	public abstract class AbstractPatternPool<T> : MonoBehaviour where T : AbstractPattern
	{
		private T[] patterns = null;

		public IList<T> Patterns
		{
			get
			{
				// Read on first use, so it does not depend on the order objects wake up in.
				if (patterns == null)
				{
					patterns = GetComponentsInChildren<T>();
				}
				return patterns;
			}
		}
	}
}
