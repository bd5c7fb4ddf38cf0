namespace Priravia.Behaviours.Move
{
	/// <summary>
	/// What MoveTo is doing: nothing, moving toward a fixed position, or following an object.
	/// </summary>
	public enum MoveMode
	{
		None,
		Move,
		Follow
	}
}
