namespace Priravia.Behaviours.Fading
{
	/// <summary>
	/// How a fade's entered min or max value is read at Awake: as is, or multiplied by the initial
	/// value.
	/// </summary>
	public enum FadeValueType
	{
		FixedValue,
		MultiplyInitValue
	}
}
