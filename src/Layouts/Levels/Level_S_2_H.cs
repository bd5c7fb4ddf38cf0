/*
 * Runs the second boss level through the Boss2Manager singleton and remembers how far the fight
 * got. Each completed stage is copied into stage and saves the level timer. A fresh entry resets
 * stage to 0, while a layout restart passes the saved stage back to the manager's InitLayout.
 */
using Priravia.Behaviours.Main;
using Priravia.Engine.Core;
using System.Collections.Generic;


namespace Priravia.Layouts.Levels
{

	public class Level_S_2_H : BossLevel
	{

		/// <summary>
		/// Survives layout restarts, because Do3_InitLayout clears it only when LayoutRestarted is
		/// false.
		/// </summary>
		private int stage;


		public Level_S_2_H(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true)
		{
		}


		public override string NormalMusic
		{
			get { return GameEngine.Instance.LayoutRestarted ? GameEngine.Instance.CurrentMusic : null; }
		}

		public override string NormalAmbiance
		{
			get { return GameEngine.Instance.LayoutRestarted && GameEngine.Instance.CurrentMusic != null ? null : base.NormalAmbiance; }
		}


		protected sealed override void Do3_InitLayout()
		{
			SingletonMainBehaviourModule<Boss2Manager>.Instance.StageComplete += OnStageComplete;

			if(!GameEngine.Instance.LayoutRestarted) 
			{
				stage = 0;
			}

			// For example, if stage 2 has completed and the layout restarts, InitLayout receives 2
			// rather than 0.
			SingletonMainBehaviourModule<Boss2Manager>.Instance.InitLayout(stage);
		}

		protected sealed override IEnumerable<object> CutsceneScript()
		{
			return SingletonMainBehaviourModule<Boss2Manager>.Instance.CutsceneScript();
		}

		protected sealed override IEnumerable<object> OnLayoutRestarted()
		{
			return SingletonMainBehaviourModule<Boss2Manager>.Instance.OnLayoutRestarted();
		}

		protected sealed override void OnLevelStarted()
		{
			SingletonMainBehaviourModule<Boss2Manager>.Instance.OnLevelStarted();
		}


		private void OnStageComplete()
		{
			// Reads the manager's current stage at the moment it reports completion.
			stage = SingletonMainBehaviourModule<Boss2Manager>.Instance.Stage;
			LevelTimer.SaveTimeSinceStarted();
		}

		protected sealed override bool LevelRestartAuthorized()
		{
			return SingletonMainBehaviourModule<Boss2Manager>.Instance.LevelRestartAuthorized;
		}

	}

}
