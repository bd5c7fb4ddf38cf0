using System.Collections.Generic;
using Priravia.Behaviours.Simple;

namespace Priravia.Behaviours.AttackPatterns
{
	/// <summary>
	/// Singleton that activates patterns by pool and pattern index (the pools are found among its
	/// children) and keeps track of the patterns that have not ended yet.
	/// </summary>
	public abstract class AbstractPatternManager<M, P, T> : SingletonBehaviour<M> where M : AbstractPatternManager<M, P, T> where P : AbstractPatternPool<T> where T : AbstractPattern
	{
		private P[] pools = null;

		private readonly List<T> activePatterns = new List<T>();

		/// <summary>
		/// The last activated pattern still running, or null.
		/// </summary>
		public T CurrentPattern
		{
			get { return HasActivePattern() ? activePatterns[activePatterns.Count - 1] : null; }
		}

		protected sealed override void Do1_Awake()
		{
			pools = GetComponentsInChildren<P>();
		}

		public void ActivatePatternFromPool(int poolIndex, int patternIndex)
		{
			T pattern = pools[poolIndex].Patterns[patternIndex];
			activePatterns.Add(pattern);
			pattern.PatternEnded += OnPatternEnded;
			pattern.Activate();
		}

		private void OnPatternEnded(AbstractPattern pattern)
		{
			pattern.PatternEnded -= OnPatternEnded;
			activePatterns.Remove((T)pattern);
		}

		public bool HasActivePattern()
		{
			return activePatterns.Count > 0;
		}
	}
}
