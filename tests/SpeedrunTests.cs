using Priravia.Behaviours.Main;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;
using Xunit;

// Speedrun and timers: what stops them, and the best time kept.
public class SpeedrunTests : SceneTest
{
    [Fact]
    public void LevelTimerStopsInPauseAndCutsceneWhileTheSpeedrunRunsOn()
    {
        Level level = EnterLevel(null);
        level.LevelStarted();
        // The speedrun time shows only with its option, off by default.
        Assert.False(Child(Object.FindObjectsOfType<TimerPanel>()[0].gameObject, "SpeedrunText").activeInHierarchy);
        float start = SpeedrunManager.Instance.TotalTime;
        Run(1f);
        Input.PressKey(KeyCode.Escape);
        Run(1f);
        Assert.True(GameEngine.Instance.Pause);
        Input.PressKey(KeyCode.Escape);
        Run(Step);
        GameEngine.Instance.InGameCutscene = true;
        Run(1f);
        Assert.Equal(1f, level.LevelTimer.TimeSinceStarted, 1);
        Assert.Equal(3f, SpeedrunManager.Instance.TotalTime - start, 1);
    }

    [Fact]
    public void BetterTimeReplacesTheRecordAndAWorseOneDoesNot()
    {
        Level level = EnterLevel(null);
        foreach (float seconds in new[] { 1.5f, 0.5f, 1f })
        {
            ProgressTests.Play(level, seconds);
            // Restart, as the restart key does.
            Input.PressKey(KeyCode.R);
            Run(2f);
        }
        Assert.Equal(0.5f, level.SaveData.bestTime, 1);
    }
}
