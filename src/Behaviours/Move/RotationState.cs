namespace Priravia.Behaviours.Move
{
	/// <summary>
	/// Phase of a RotateInfinite: stopped, spinning, slowing to a stop, or slowing before spinning
	/// back the other way.
	/// </summary>
	public enum RotationState
	{
		Idle,
		Rotating,
		Slowing,
		ChangingDirection
	}
}
