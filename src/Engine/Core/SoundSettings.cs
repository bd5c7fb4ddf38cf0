/*
 * Holds the jump style and sound names a Level expands into world-specific paths; the shorter
 * constructors chain to the full one and fill the missing values from the normal ones.
 */
namespace Priravia.Engine.Core
{
	public class SoundSettings
	{
		public SoundSettings( string playerJumpStyle, string normalMusic, string normalAmbiance, string normalSnapshot, string cutsceneMusic, string cutsceneAmbiance, string cutsceneSnapshot )
		{
			PlayerJumpStyle = playerJumpStyle;

			NormalMusic = normalMusic;
			NormalAmbiance = normalAmbiance;
			NormalSnapshot = normalSnapshot;

			CutsceneMusic = cutsceneMusic;
			CutsceneAmbiance = cutsceneAmbiance;
			CutsceneSnapshot = cutsceneSnapshot;
		}

		/// <summary>
		/// The cutscene snapshot reuses the normal snapshot.
		/// </summary>
		public SoundSettings( string playerJumpStyle, string normalMusic, string normalAmbiance, string normalSnapshot, string cutsceneMusic, string cutsceneAmbiance ) : this( playerJumpStyle, normalMusic, normalAmbiance, normalSnapshot, cutsceneMusic, cutsceneAmbiance, normalSnapshot )
		{
		}

		/// <summary>
		/// Cutscene music and ambiance reuse the normal ones, so a level sounds the same in and out
		/// of its cutscene.
		/// </summary>
		public SoundSettings( string playerJumpStyle, string normalMusic, string normalAmbiance, string normalSnapshot ) : this( playerJumpStyle, normalMusic, normalAmbiance, normalSnapshot, normalMusic, normalAmbiance, normalSnapshot )
		{
		}

		/// <summary>
		/// The snapshot becomes an empty string, not null, so Level builds "World" plus the world
		/// number instead of falling back to "Menu".
		/// </summary>
		public SoundSettings( string playerJumpStyle, string normalMusic, string normalAmbiance ) : this( playerJumpStyle, normalMusic, normalAmbiance, string.Empty )
		{
		}

		public string PlayerJumpStyle { get; private set; }

		public string NormalMusic { get; private set; }
		public string NormalAmbiance { get; private set; }
		public string NormalSnapshot { get; private set; }

		public string CutsceneMusic { get; private set; }
		public string CutsceneAmbiance { get; private set; }
		public string CutsceneSnapshot { get; private set; }
	}
}
