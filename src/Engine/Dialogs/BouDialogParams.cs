/*
 * Dialog parameters identical to DialogParams except that the default sound is the BOU_SOUND clip
 * path.
 */
namespace Priravia.Engine.Dialogs
{
	public class BouDialogParams : DialogParams
	{
		public BouDialogParams(bool translate = true, string sound = BOU_SOUND, float waitTime = DEFAULT_WAIT_TIME, float fadeInTime = DEFAULT_FADE_TIME, float fadeOutTime = DEFAULT_FADE_TIME)
			: base(translate, sound, waitTime, fadeInTime, fadeOutTime)
		{
		}
	}
}
