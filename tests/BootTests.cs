using System.IO;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Platforms;
using UnityEngine.SceneManagement;
using Xunit;

// The start: engine stages 1 and 2, the splash screens, the main menu; the save files written.
public class BootTests
{
    [Fact]
    public void BootEndsOnTheMainMenuWithTheSaveFilesWritten()
    {
        GameBoot.Boot();

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        string saves = SingletonBehaviour<Platform>.Instance.SaveDirectoryPath();
        Assert.StartsWith(GameBoot.Folder, saves);
        Assert.True(File.Exists(Path.Combine(saves, "Options.dat")));
        Assert.True(File.Exists(Path.Combine(saves, "GameProgress.dat")));
    }
}
