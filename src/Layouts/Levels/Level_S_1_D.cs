/*
 * Runs the first boss level by forwarding layout init, the cutscene, restart handling and level
 * start to the Boss1Manager singleton. The level itself only decides music, ambiance and whether a
 * restart is allowed.
 */
using Priravia.Behaviours.Main;
using Priravia.Engine.Core;
using System.Collections.Generic;

namespace Priravia.Layouts.Levels
{

	public class Level_S_1_D : BossLevel
	{

		public Level_S_1_D(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true)
		{
		
		}


		/// <summary>
		/// A restart keeps whatever track is already playing, while a fresh entry supplies no
		/// normal music.
		/// </summary>
		public override string NormalMusic
		{
			get { return GameEngine.Instance.LayoutRestarted ? GameEngine.Instance.CurrentMusic : null; }
		}

		public override string NormalAmbiance
		{
			// Ambiance is dropped only when a restart finds music still playing. A fresh entry, or
			// a restart with no current music, keeps the base ambiance.
			get { return GameEngine.Instance.LayoutRestarted && GameEngine.Instance.CurrentMusic != null ? null : base.NormalAmbiance; }
		}


		protected sealed override void Do3_InitLayout()
		{
			SingletonMainBehaviourModule<Boss1Manager>.Instance.InitLayout();
		}

		protected sealed override IEnumerable<object> CutsceneScript()
		{
			return SingletonMainBehaviourModule<Boss1Manager>.Instance.CutsceneScript();
		}

		protected sealed override IEnumerable<object> OnLayoutRestarted()
		{
			return SingletonMainBehaviourModule<Boss1Manager>.Instance.OnLayoutRestarted();
		}

		protected sealed override void OnLevelStarted()
		{
			SingletonMainBehaviourModule<Boss1Manager>.Instance.OnLevelStarted();
		}

		protected sealed override bool LevelRestartAuthorized()
		{
			// Restarting is refused whenever the engine runs in demo mode.
			return !GameEngine.Instance.IsDemo;
		}

	}

}
