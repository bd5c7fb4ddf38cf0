using System;
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Behaviours.AttackPatterns
{
	/// <summary>
	/// One step of an element's action list. The element waits DoAfter seconds, then yields
	/// everything Execute yields before it starts the next action.
	/// </summary>
	[Serializable]
	public abstract class AttackPatternAction<T, A> where T : AttackPatternElement<T, A> where A : AttackPatternAction<T, A>
	{
		[SerializeField] private float doAfter = 0f;

		/// <summary>
		/// Delay in seconds between the end of the previous step and the start of this one.
		/// </summary>
		public float DoAfter
		{
			get { return doAfter; }
		}

		public abstract IEnumerable<object> Execute(T element);
	}
}
