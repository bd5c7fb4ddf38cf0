namespace Priravia.Behaviours.Variation {
	/// <summary>
	/// Shape of the wave an AbstractVariation follows; each value maps to one Wave.
	/// </summary>
	public enum WaveType {
		Sinusoidal,
		CustomCurve
	}
}
