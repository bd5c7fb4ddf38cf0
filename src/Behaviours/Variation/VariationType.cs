namespace Priravia.Behaviours.Variation {
	/// <summary>
	/// Which AbstractVariation script an InterferenceParameter affects; one value per variation
	/// script.
	/// </summary>
	public enum VariationType {
		Vertical,
		Horizontal,
		Size,
		Width,
		Height,
		Opacity,
		Angle
	}
}
