/*
 * Immutable settings for showing one dialog line: whether to translate it, an optional sound path,
 * a wait time and fade times. Defaults are no sound, a wait time of -1 and half-second fades.
 */
namespace Priravia.Engine.Dialogs
{
	public class DialogParams
	{
		public bool Translate { get; private set; }
		public string Sound { get; private set; }
		public float WaitTime { get; private set; }
		public float FadeInTime { get; private set; }
		public float FadeOutTime { get; private set; }

		public const float DEFAULT_FADE_TIME = 0.5f;
		public const float DEFAULT_WAIT_TIME = -1f;
		public const string DEFAULT_SOUND = null;

		public const string BOU_SOUND = "Sfx/Cutscene/BouTalk";

		public DialogParams(bool translate = true, string sound = DEFAULT_SOUND, float waitTime = DEFAULT_WAIT_TIME, float fadeInTime = DEFAULT_FADE_TIME, float fadeOutTime = DEFAULT_FADE_TIME)
		{
			Translate = translate;
			Sound = sound;
			WaitTime = waitTime;
			FadeInTime = fadeInTime;
			FadeOutTime = fadeOutTime;
		}
	}
}
