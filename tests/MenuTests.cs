using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Menus: entering a story's level selection, and what it offers.
public class MenuTests : SceneTest
{
    [Fact]
    public void LevelSelectionPlacesAButtonOnTheSlotOfAnUnlockedLevelAndAClickEntersIt()
    {
        Boot();
        GameEngine engine = GameEngine.Instance;
        Level second = engine.GetStory(false).FirstLevel().NextLevels[0];
        second.SaveData.unlocked = true;
        Text targetTime = null;
        InScene("LevelSelection S", () =>
        {
            // The scene's slot of the second level, and the panel that shows the level selected.
            GameObject slot = Create("Slot", null, null, typeof(LevelSelectionSlot));
            Set(slot.GetComponent<LevelSelectionSlot>(), "level", second.LevelName);
            Create("Light", Create("Lit", slot, "LightChild"), "LightChild", typeof(Light));
            slot.transform.position = new Vector3(10f, 5f, 0f);
            GameObject panel = Create("Panel", null, null, typeof(LevelSelectionManager));
            LevelSelectionManager manager = panel.GetComponent<LevelSelectionManager>();
            foreach (string text in new[] { "chapterText", "levelText", "bestTimeText", "targetTimeText" })
            {
                PlacedUpdatableText placed = Create(text, panel, null, typeof(Text), typeof(PlacedUpdatableText)).GetComponent<PlacedUpdatableText>();
                Set(placed, "expression", new TextExpression("{0} {1}", false, new[] { new TextParameter("", false), new TextParameter("", false) }));
                Set(manager, text, placed);
                targetTime = placed.GetComponent<Text>();
            }
            foreach (string box in new[] { "timeCheckbox", "challengeCheckbox" })
                Set(manager, box, Create(box, panel, null, typeof(Image), typeof(CheckBoxImage)).GetComponent<CheckBoxImage>());
            Set(manager, "secretStarCanvasFade", Create("Star", panel, null, typeof(CanvasGroupFade)).GetComponent<CanvasGroupFade>());
        });
        // As the story selection's button does.
        engine.GoToLevelSelection(false, false);
        GameBoot.RunUntil("LevelSelection S", 3f);
        ButtonLevel button = (ButtonLevel)SelectableButton.SelectedButton;
        Assert.Same(second, button.Level);
        // Placed on its slot (where it floats), Bou beside it, and the panel shows its target time.
        Assert.True((button.transform.position - new Vector3(10f, 5f, 0f)).magnitude < 0.5f);
        Assert.True((Bou.Instance.transform.position - new Vector3(11.25f, 6.25f, 0f)).magnitude < 0.5f);
        Assert.Equal("00:03.00", targetTime.text);
        EventSystem.SendPointerDown(button.gameObject);
        GameBoot.RunUntil(second.LayoutName, 3f);
        Assert.Same(second, engine.CurrentLayout);
    }

    [Fact]
    public void LockedStoryIsRefusedAndCoopGoesThroughItsControlsSelection()
    {
        Boot();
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
}
