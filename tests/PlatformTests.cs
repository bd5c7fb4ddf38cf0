using System.Text.RegularExpressions;
using Priravia.Engine.Core;
using Priravia.Engine.Platforms;
using Steamworks;
using Xunit;

// Achievements through the platform a desktop build starts (Steam), from the game's own unlock.
public class PlatformTests
{
    [Fact]
    public void AchievementGoesToSteamOnce()
    {
        GameBoot.Boot();
        GameEngine engine = GameEngine.Instance;
        // Hard mode is open (the story was finished in normal): entering it unlocks the achievement.
        engine.GetStory(false).FirstLevel().GetSaveData(true).unlocked = true;
        string log = GameBoot.Printed(() =>
        {
            engine.GoToLevelSelection(false, true);
            engine.GoToLevelSelection(false, true);
        });
        Assert.Single(Regex.Matches(log, "Achievement Unlocked: NightmareBegins"));
        Assert.True(SteamUserStats.GetAchievement("NightmareBegins", out bool stored) && stored);
    }
}
