/*
 * Empty float fade base that only gives opacity fades their own type.
 */
namespace Priravia.Behaviours.Fading
{
	public abstract class AbstractOpacityFade : AbstractFloatFade
	{
	}
}
