using Priravia.Behaviours.Main;
using Priravia.Behaviours.Move;
using Priravia.Engine.Core;
using Priravia.Engine.Save;
using UnityEngine;
using Xunit;

// Saves: what completing levels records, per difficulty, in the save slot, and the reset.
public class ProgressTests : SceneTest
{
    // As the player does on its first move, then at the portal.
    internal static void Play(Level level, float seconds)
    {
        level.LevelStarted();
        Run(seconds);
        level.PortalReached();
    }

    [Fact]
    public void CompletedLevelRecordsItsTimeAndUnlocksTheNextInItsDifficulty()
    {
        // The solo story's 4-B1, unlocked as its previous level's completion does.
        Level level = EnterLevel(null);
        level.SaveData.unlocked = true;
        Play(level, 1f);

        GameBoot.Reboot();
        DifficultyData normal = ProgressData.Instance[0][0][4][level.LevelName][false];
        Assert.True(normal.complete);
        Assert.Equal(1f, normal.bestTime, 1);
        // Within the level's time limit.
        Assert.True(normal.timeAttackComplete);
        Assert.True(level.NextLevels[0].IsUnlocked());
        Assert.False(level.NextLevels[0].GetSaveData(true).unlocked);
        Assert.Equal(DifficultyData.DEFAULT_FLOAT_VALUE, level.GetSaveData(true).bestTime);
    }

    [Fact]
    public void FinishingTheStoryInNormalOpensItsHardMode()
    {
        // The co-op story's last level: its lava, and both players reaching the portal.
        Level last = EnterLevel(() =>
        {
            GameObject lava = Create("Lava", null, null, typeof(TranslatingObject));
            lava.GetComponent<Priravia.Behaviours.Triggerable>().tagsList = "lava";
            Create("LavaSoundContainer", lava, null, typeof(FollowObject));
            CreatePlayer(0, Vector2.zero);
            CreatePlayer(1, Vector2.zero);
            CreatePortal(new Vector2(5f, -5f));
        }, "4-D", true);
        Input.PressKey(KeyCode.Space);
        Input.PressKey(KeyCode.Return);
        Run(1.2f, () => last.LevelState == LevelState.PortalReached);
        Assert.True(last.Story.FirstLevel().GetSaveData(true).unlocked);
        Assert.False(GameEngine.Instance.GetStory(false).FirstLevel().GetSaveData(true).unlocked);
    }

    [Fact]
    public void StarsCountOnlyInTheirOwnDifficulty()
    {
        // Every star of the solo story taken in normal mode, none in hard mode.
        GameBoot.Boot();
        Story story = GameEngine.Instance.GetStory(false);
        foreach (World world in story.Worlds)
            foreach (Level level in world.Levels)
                level.GetSaveData(false).collectablePickedUp = true;
        Assert.True(story.AllStars(false));
        Assert.False(story.AllStars(true));
    }

    [Fact]
    public void ResetClearsTheProgress()
    {
        GameBoot.Boot();
        Level first = GameEngine.Instance.GetStory(false).FirstLevel();
        first.SaveData.complete = true;
        first.NextLevels[0].SaveData.unlocked = true;
        ProgressData.Instance.Save();
        GameEngine.Instance.ResetProgressSave();

        GameBoot.Reboot();
        Assert.False(first.IsComplete());
        Assert.False(first.NextLevels[0].IsUnlocked());
        Assert.True(first.IsUnlocked());
    }
}
