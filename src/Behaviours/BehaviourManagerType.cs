namespace Priravia.Behaviours
{
	/// <summary>
	/// Selects the core a BehaviourManager runs its modules with: what stops them (nothing, the
	/// pause, or the pause and cutscenes).
	/// </summary>
	public enum BehaviourManagerType
	{
		Classic,
		AffectedByPause,
		AffectedByPauseAndCutscene
	}
}
