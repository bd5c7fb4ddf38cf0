/*
 * A boss level that passes all its settings unchanged to BossLevel and gives false as the last
 * base argument, where LevelWithTorch gives true to Level. It adds no behaviour of its own.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;

namespace Priravia.Layouts.Levels
{
    public class SoloBoss3PartLevel : BossLevel
    {
        public SoloBoss3PartLevel(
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
                false)
        {
        }
    }
}
