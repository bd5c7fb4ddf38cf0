namespace Priravia.Behaviours.Main
{
	/// <summary>
	/// Stage of the third boss fight, from the start (both hands alive) to the final form. The
	/// names build the attack marker names, such as "BothHandsAttacks".
	/// </summary>
	public enum Boss3Stage
	{
		BothHands,
		LeftHand,
		RightHand,
		Head,
		Final
	}
}
