namespace Priravia.Behaviours.Serializable
{
	/// <summary>
	/// Kind of a Boss2AttackPosition: the super attack, the attacks of an intact leg (Sting, Slide)
	/// and those of a destroyed one (RocksNear, RocksFar).
	/// </summary>
	public enum Boss2AttackType
	{
		Super,
		Sting,
		Slide,
		RocksNear,
		RocksFar
	}
}
