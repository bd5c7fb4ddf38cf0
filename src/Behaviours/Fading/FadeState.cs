namespace Priravia.Behaviours.Fading
{
	/// <summary>
	/// The phase a fade is in. Compound values chain phases: FadeIn_Wait_FadeOut fades in, waits,
	/// then fades out.
	/// </summary>
	public enum FadeState
	{
		Done,
		FadeIn,
		FadeOut,
		FadeIn_Wait_FadeOut,
		FadeOut_Wait_FadeIn,
		Wait_FadeIn,
		Wait_FadeOut
	}
}
