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
        float start = SpeedrunManager.Instance.TotalTime;
        EngineLoop.Run(1f, GameBoot.Step);
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Run(1f, GameBoot.Step);
        Assert.True(GameEngine.Instance.Pause);
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step(GameBoot.Step);
        GameEngine.Instance.InGameCutscene = true;
        EngineLoop.Run(1f, GameBoot.Step);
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
            EngineLoop.Run(2f, GameBoot.Step);
        }
        Assert.Equal(0.5f, level.SaveData.bestTime, 1);
    }
}
