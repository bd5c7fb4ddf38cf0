/*
 * Marks levels that carry a torch and drives Bou's dialog for them, based on how many torch levels
 * are already complete. Each instance adds itself to a static list when constructed, and
 * CompletedTorchLevelsCount walks that list and reads each level's save data. Both dialog routines
 * do nothing once this level is complete, and they pick their lines from that count. Each one
 * moves Bou to a marked position, waits for it to arrive, shows the lines and then sends Bou back
 * to following the player.
 */
using System.Collections;
using System.Collections.Generic;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using UnityEngine;

namespace Priravia.Layouts.Levels
{
    public class LevelWithTorch : Level
    {
        public LevelWithTorch(
            World world, 
            string levelName, 
            LevelLink2D prevLevel1, 
            SoundSettings soundSettings, 
            bool isIncludedInDemo,
            LevelScoreSettings scoreSettings) : 
            base(
                world, 
                levelName, 
                prevLevel1, 
                soundSettings, 
                isIncludedInDemo,
                scoreSettings,
                true)
        {
            // Every constructed instance is registered, so the count below only sees torch levels
            // that have been built through this constructor.
            levelsWithTorches.Add(this);
        }

        /// <summary>
        /// Counts the registered levels whose save data is marked complete, and returns 0 when none
        /// are registered. For example, five registered levels with two complete gives 2.
        /// </summary>
        public static int CompletedTorchLevelsCount()
        {
            int activatedTorches = 0;
            
            foreach (LevelWithTorch level in levelsWithTorches)
            {
                if (level.SaveData.complete)
                {
                    activatedTorches++;
                }
            }
            
            return activatedTorches;
        }

        /// <summary>
        /// Yields wait instructions to the caller. It ends at once unless the count is 0 or 5, so
        /// with 3 completed torch levels nothing is said.
        /// </summary>
        protected sealed override IEnumerable<object> InGameDialogScript()
        {
            if (!SaveData.complete)
            {
                int torchesActivated = CompletedTorchLevelsCount();
                
                if (torchesActivated == 0 || torchesActivated == 5)
                {

                    DialogText dialog = DialogText.Instance;
                    Bou bou = Bou.Instance;
                    
                    dialog.VerticalVarActive = true;
                    
                    bou.MoveToward(BouPosition.SafeGet(0));

                    // Bou must have arrived before any line appears, so no line is shown while it
                    // is still travelling.
                    yield return new WaitWhile(bou.IsMoving);
                    
                    // A count of 0 gets a two-line exchange and a count of 5 gets a single line.
                    if (torchesActivated == 0)
                    {
                        dialog.BouSays("Level S 3-T1F D1", DialogPosition.SafeGet(0), 
                            new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 2.5f, 0.5f, 0.5f));
    
                        yield return dialog.WaitUntilNextDialog();
    
                        dialog.BouSays("Level S 3-T1F D2", DialogPosition.SafeGet(0), 
                            new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 2.5f, 0.5f, 0.5f));
                    }
                    else
                    {
                        dialog.BouSays("Level S 3-T6F D1", DialogPosition.SafeGet(0), 
                            new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 2.5f, 0.5f, 0.5f));
                    }
    
                    // Both branches leave a line on screen, and Bou is released only after it has
                    // been dismissed.
                    yield return dialog.WaitUntilNextDialog();
    
                    bou.FollowPlayer();
                }
            }
        }

        /// <summary>
        /// This plays only while no registered torch level is complete yet, unlike the in-game
        /// script, which also plays at 5.
        /// </summary>
        public IEnumerator<object> TorchCutscene()
        {
            if (!SaveData.complete)
            {
                int torchesActivated = CompletedTorchLevelsCount();

                if (torchesActivated == 0)
                {
                    DialogText dialog = DialogText.Instance;
                    Bou bou = Bou.Instance;

                    dialog.VerticalVarActive = true;

                    bou.MoveToward(BouPosition.SafeGet(0));

                    yield return new WaitWhile(bou.IsMoving);

                    dialog.BouSays("Level S 3-T1A D1", DialogPosition.SafeGet(0),
                        new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 2.5f, 0.5f, 0.5f));

                    yield return dialog.WaitUntilNextDialog();

                    bou.FollowPlayer();
                }
            }
        }
        
        /// <summary>
        /// Shared by all instances. Nothing shown here removes entries, so the list only grows.
        /// </summary>
        private static List<LevelWithTorch> levelsWithTorches = new List<LevelWithTorch>();
    }
}
