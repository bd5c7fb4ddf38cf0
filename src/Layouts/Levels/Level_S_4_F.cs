/*
 * Boss level with rising lava, driven by Boss4Manager, that keeps a checkpoint across restarts.
 * When the lava stops moving, the checkpoint is set and the level timer is saved. On a later init
 * with the checkpoint set, the player starts at the first BouPosition facing Direction true and
 * the lava jumps straight to its triggered state. A death, or a restart treated as one, switches
 * the lava-death audio on once and clears the music. The effect is switched off at level start, or
 * at layout end unless that transition comes from this same level.
 */
using System.Collections.Generic;
using Fabric;
using Priravia.Behaviours;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using Priravia.Engine.Platforms;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
    public class Level_S_4_F : BossLevel
	{
        /// <summary>
        /// Kept across restarts: init sets it when the manager forces a checkpoint and clears it
        /// only on an entry that is not a restart.
        /// </summary>
        private bool checkpoint = false;
        /// <summary>
        /// Prevents the lava-death effect from being applied twice for one death.
        /// </summary>
        private bool playerDead = false;

        public Level_S_4_F(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings, true)
		{
		}
        protected sealed override void Do3_InitLayout()
        {
            TranslatingObject lava = Triggerable.GetObjectsWithTags("lava")[0].GetComponent<TranslatingObject>();
            // The lava reaching its stopping point is what sets the checkpoint, through
            // OnLavaStopMoving.
            lava.MoveTo.StopMoving += OnLavaStopMoving;

            // A forced checkpoint wins. Otherwise a restart keeps the previous value and a fresh
            // entry clears it. For example, the lava stops, the player dies and the layout
            // restarts: checkpoint stays true and the player reappears at BouPosition 0.
            if (Boss4Manager.Instance.ForceCheckPoint)
            {
                checkpoint = true;
            }
            else if(!Singleton<GameEngine>.Instance.LayoutRestarted)
            {
                checkpoint = false;
            }

            if(checkpoint)
            {
                Player player = Player.FirstPlayer();
                player.transform.SetGlobalPosition2D(BouPosition.SafeGet(0));
                player.Direction = true;

                lava.OnTriggeredInstantly();
            }

            SingletonMainBehaviourModule<Boss4Manager>.Instance.InitLayout(checkpoint, lava);
            SingletonMainBehaviourModule<Boss4Manager>.Instance.PortalReached += PortalReached;
        }
        protected sealed override void Do2_OnLayoutEnd()
        {
            // When the transition comes from this same level, the effect is left on here and
            // OnLevelStarted switches it off.
            if (playerDead && !Singleton<GameEngine>.Instance.TransitionFromSameLevel())
            {
                playerDead = false;
                EventManager.Instance.SetLavaDeath(false, 0);
            }
        }
        protected sealed override IEnumerable<object> CutsceneScript()
        {
            return SingletonMainBehaviourModule<Boss4Manager>.Instance.CutsceneScript();
        }
        protected sealed override IEnumerable<object> OnLayoutRestarted()
        {
            return SingletonMainBehaviourModule<Boss4Manager>.Instance.OnLayoutRestarted();
        }
        protected sealed override void OnLevelStarted()
        {
            if (playerDead)
            {
                playerDead = false;
                EventManager.Instance.SetLavaDeath(false, 0);
            }
            SingletonMainBehaviourModule<Boss4Manager>.Instance.OnLevelStarted();
        }
        protected sealed override void Do1_OnRestart()
        {
            // A restart takes the same path as a death, so it gets the same audio effect and music
            // cut.
            OnPlayerDeath();
        }
        public sealed override void OnPlayerDeath()
        {
            if (!playerDead)
            {
                playerDead = true;
                EventManager.Instance.SetLavaDeath(true,0.5f);
                Singleton<GameEngine>.Instance.CurrentMusic = null;
            }
        }
        protected sealed override bool LevelRestartAuthorized()
        {
            // Whether a restart is allowed is decided by the manager.
            return Boss4Manager.Instance.LevelRestartAuthorized;
        }
        private void OnLavaStopMoving()
        {
            checkpoint = true;
            LevelTimer.SaveTimeSinceStarted();
        }
    }
}
