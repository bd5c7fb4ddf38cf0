using Priravia.Engine.Core;

namespace Priravia.Behaviours.AttackPatterns
{
	/// <summary>
	/// Non-generic view of an AttackPatternElement, so a pattern or a monster can use an element
	/// without knowing its element and action types.
	/// </summary>
	public interface IAttackPatternElement
	{
		/// <summary>
		/// True once the element has set itself transparent in its Start and can be activated.
		/// </summary>
		bool Initialized { get; }

		event GameEngineAction PatternElementFadeInComplete;
		event GameEngineAction PatternElementFadeOutComplete;

		/// <summary>
		/// Runs the element once: appear, actions, disappear.
		/// </summary>
		void Activate();
	}
}
