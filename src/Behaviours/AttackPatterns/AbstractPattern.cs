using System.Collections.Generic;
using Priravia.Engine.Core;
using Priravia.Timers;

namespace Priravia.Behaviours.AttackPatterns
{
	/// <summary>
	/// Base for a pattern that a pattern manager activates. Activate starts it; a subclass calls
	/// TriggerEndOfPattern when its content is done, then EndOfPatternScript runs and PatternEnded
	/// is raised.
	/// </summary>
	public abstract class AbstractPattern : BehaviourModule
	{
		/// <summary>
		/// Shared by the subclass and EndOfPatternScript.
		/// </summary>
		protected Timer timer = null;

		/// <summary>
		/// Raised with this pattern once EndOfPatternScript has finished.
		/// </summary>
		public event GameEngineAction<AbstractPattern> PatternEnded;

		private void OnPatternEnded()
		{
			if (PatternEnded == null)
				return;
			PatternEnded(this);
		}

		#region Module Callbacks

		protected sealed override bool StartsActive()
		{
			return true;
		}

		protected sealed override void Do1_Awake()
		{
			timer = CreateTimer(1f);

			Do2_Awake();
		}
		protected virtual void Do2_Awake()
		{
		}

		public sealed override void Do1_Start()
		{
			Do2_Start();
		}
		protected virtual void Do2_Start()
		{
		}

		#endregion

		public void Activate()
		{
			Do1_Activate();
		}
		protected abstract void Do1_Activate();

		/// <summary>
		/// Called by the subclass when its content is done; the pattern counts as ended only after
		/// EndOfPatternScript.
		/// </summary>
		protected void TriggerEndOfPattern()
		{
			StartCoroutine(EndOfPattern());
		}
		private IEnumerator<object> EndOfPattern()
		{
			foreach (object instruction in EndOfPatternScript())
			{
				yield return instruction;
			}

			OnPatternEnded();
		}

		protected virtual IEnumerable<object> EndOfPatternScript()
		{
			yield break;
		}
	}
}
