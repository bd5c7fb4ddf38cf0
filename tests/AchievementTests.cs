using System.Collections.Generic;
using System.Reflection;
using Priravia.Engine.Platforms;
using Steamworks;
using UnityEngine;
using Xunit;

// Achievements through the Steam platform: those the account holds, and the one that comes with all the others.
public class AchievementTests
{
    [Fact]
    public void PerfectionistComesWithTheLastOfTheOthers()
    {
        EngineLoop.Reset();
        // One the account holds from an earlier run is found unlocked once the stats are pulled.
        SteamUserStats.SetAchievement(Achievement.Jump100.Name);
        Platform.Init<SteamPlatform>();
        EngineLoop.Run(0.1f, 0.02f);
        Assert.True(Achievement.Jump100.Unlocked);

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
