using System.Linq;
using System.Text.RegularExpressions;
using Priravia.Engine.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// Menus: entering a story's level selection, and what it offers; the bonus menu.
public class MenuTests
{
    [Fact]
    public void LevelSelectionOffersTheUnlockedLevelsOfTheChosenStory()
    {
        GameBoot.Boot();
        GameEngine engine = GameEngine.Instance;
        Level second = engine.GetStory(false).FirstLevel().NextLevels[0];
        second.SaveData.unlocked = true;
        // As the story selection's button does.
        string log = GameBoot.Printed(() =>
        {
            engine.GoToLevelSelection(false, false);
            GameBoot.RunUntil("LevelSelection S", 3f);
        });
        Assert.Same(engine.layoutLevelSelectionS, engine.CurrentLayout);
        // The scene's slots are not written: the layout names each level it would place.
        Assert.Equal(new[] { "S 1-A1", "S 1-A2" }, Regex.Matches(log, "No slot found in level selection for (.*)\\.").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void LockedStoryIsRefusedAndCoopGoesThroughItsControlsSelection()
    {
        GameBoot.Boot();
        GameEngine engine = GameEngine.Instance;
        // Hard mode opens only at the end of the story in normal mode.
        engine.GoToLevelSelection(false, true);
        Assert.False(engine.LayoutChangeStarted);
        GameBoot.RunUntil("LevelSelection S", 2f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // Co-op players first choose their controls.
        engine.GoToLevelSelection(true, false);
        Assert.Same(engine.layoutCoopControlsSelection, engine.NextLayout);
    }

    [Fact]
    public void BonusButtonOfTheMainMenuOpensTheBonusAndBackLeavesIt()
    {
        GameBoot.Boot();
        GameEngine engine = GameEngine.Instance;
        // The main menu scene's button.
        EventSystem.SendPointerDown(new GameObject("Bonus").AddComponent<Priravia.UI.ButtonBonus>().gameObject);
        GameBoot.RunUntil("Bonus", 3f);
        Assert.Same(engine.layoutBonus, engine.CurrentLayout);
        Input.PressKey(KeyCode.Escape);
        GameBoot.RunUntil("MainMenu", 3f);
        Assert.Same(engine.layoutMainMenu, engine.CurrentLayout);
    }
}
