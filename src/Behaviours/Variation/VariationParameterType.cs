namespace Priravia.Behaviours.Variation {
	/// <summary>
	/// Which parameter of a variation an InterferenceParameter affects.
	/// </summary>
	public enum VariationParameterType {
		Magnitude,
		Period
	}
}
