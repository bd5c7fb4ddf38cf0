/*
 * Tracks the Slime components under the first object tagged Slimes and unlocks the SlimesMustDie
 * achievement once all of them are dead. The list is built at layout init, pruned of dead slimes
 * on each Update and set to null at layout end, which stops the check.
 */
using System.Collections.Generic;
using System.Linq;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Platforms;

namespace Priravia.Layouts.Levels
{
    public class Level_S_3_A7 : LevelWithTorch
	{
        /// <summary>
        /// Null outside a running layout, and Update skips the check while it is null.
        /// </summary>
        private List<Slime> slimes;

        public Level_S_3_A7(World world, string levelName, LevelLink2D prevLevel1, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, prevLevel1, soundSettings, isIncludedInDemo, scoreSettings)
		{
		}
        protected sealed override void Do3_InitLayout()
        {
            slimes = (from x in TagedObject.GetInstancesWhithTag("Slimes").First().GetComponentsInChildren<Slime>() select x).ToList();
        }
        protected sealed override void Do2_OnLayoutEnd()
        {
            slimes = null;
        }
        public override void Update()
        {
            if(slimes != null)
            {
                slimes.RemoveAll(x => !x.Alive);

                // Unlock is called on every Update while the list is empty, until layout end sets
                // it back to null.
                if(slimes.Count == 0)
                {
                    Achievement.SlimesMustDie.Unlock();
                }
            }
        }
    }
}
