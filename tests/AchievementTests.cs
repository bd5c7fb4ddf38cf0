using System.Collections.Generic;
using System.Reflection;
using Priravia.Engine.Platforms;
using Steamworks;
using UnityEngine;
using Xunit;

// Achievements: the one that comes with all the others, through the Steam platform.
public class AchievementTests
{
    [Fact]
    public void PerfectionistComesWithTheLastOfTheOthers()
    {
        EngineLoop.Reset();
        Platform.Init<SteamPlatform>();
        EngineLoop.Run(0.1f, 0.02f);

        // Perfectionist comes with the last of all the others, the generated ones included.
        List<Achievement> others = new List<Achievement>();
        foreach (FieldInfo field in typeof(Achievement).GetFields(BindingFlags.Public | BindingFlags.Static))
            others.Add((Achievement)field.GetValue(null));
        foreach (bool flag in new[] { false, true })
        {
            for (int world = 1; world <= 4; world++)
            {
                others.Add(Achievement.WorldCompleteCDW(flag, false, world));
                others.Add(Achievement.WorldCompleteCDW(flag, true, world));
                others.Add(Achievement.TimeAttackCDW(flag, false, world));
                others.Add(Achievement.TimeAttackCDW(flag, true, world));
                if (flag) others.Add(Achievement.AllStarsNW(world));
            }
            others.Add(Achievement.TimeAttackC(flag));
            others.Add(Achievement.ExplorerD(flag));
            others.Add(Achievement.AllStarsD(flag));
        }
        others.Remove(Achievement.Perfectionist);
        Achievement last = others[others.Count - 1];
        others.Remove(last);
        others.ForEach(achievement => achievement.Unlock());
        Assert.False(Achievement.Perfectionist.Unlocked);
        last.Unlock();
        Assert.True(SteamUserStats.GetAchievement("Perfectionist", out bool stored) && stored);
    }
}
