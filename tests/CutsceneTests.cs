using System.Linq;
using Priravia.Behaviours.Main;
using Priravia.Engine.Core;
using Priravia.Layouts.Levels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A cutscene layout reached as the level menu reaches it, after a boot (whose scenes hold
/// only the camera, the one scene object its script looks up); a level's opening.</summary>
public class CutsceneTests : SceneTest
{
    [Fact]
    public void CutsceneRunsItsScriptOnTheNextDialogKeyAndLeadsToItsLevel()
    {
        Level level = EnterCutscene();
        DialogText dialog = DialogText.Instance;
        Text text = dialog.GetComponentInChildren<Text>();

        Run(1.5f);
        Assert.Equal("Alone now, Kora goes deeper.", text.text);
        Assert.True(dialog.DisplayingMessage);
        Press(KeyCode.Space);
        Run(1.5f);
        Assert.Equal("Down into the abyss of her wrath.", text.text);
        Press(KeyCode.Space);
        Run(0.6f);
        Assert.Same(level, GameEngine.Instance.NextLayout);
        // The level's scene is not written: only that it is reached is checked.
        Run(2f);
        Assert.Same(level, GameEngine.Instance.CurrentLayout);
    }

    [Fact]
    public void WhilePausedTheNextDialogKeyGoesToThePauseMenuAndTheLineWaits()
    {
        EnterCutscene();
        GameEngine engine = GameEngine.Instance;
        Layout cutscene = engine.CurrentLayout;
        Text text = DialogText.Instance.GetComponentInChildren<Text>();
        Run(1.5f);
        cutscene.ContinuePressed();
        Assert.False(engine.Pause);

        Press(KeyCode.Escape);
        Assert.True(engine.Pause && cutscene.IsPauseMenuOpened());
        // The cutscene sounds pause with the game.
        Assert.True(Posted("Sfx/Cutscene", Fabric.EventAction.PauseSound));
        Press(KeyCode.Space);
        Assert.False(engine.Pause || cutscene.IsPauseMenuOpened());
        Run(1f);
        Assert.Equal("Alone now, Kora goes deeper.", text.text);
        Press(KeyCode.Space);
        Run(1.5f);
        Assert.Equal("Down into the abyss of her wrath.", text.text);
    }

    [Fact]
    public void RestartKeySkipsTheCutsceneStraightToItsLevel()
    {
        Level level = EnterCutscene();
        Run(1f);
        Press(KeyCode.R);
        Assert.Same(level, GameEngine.Instance.NextLayout);
        Assert.True(Posted("Sfx/Menu/Skip"));
        Run(1.5f);
        Assert.Same(level, GameEngine.Instance.CurrentLayout);
    }

    [Fact]
    public void FirstLevelOpensWithKoraWakingUpUntilBouFlashesHerIntoThePlayer()
    {
        Player player = null;
        Level level = EnterLevel(() => player = CreatePlayer(0, Vector2.zero), "1-A1");
        Kora kora = Kora.Instance;
        // Kora lies in the hidden player's place and sits up at the first line.
        Assert.True(kora.IsLayingDown() && !player.gameObject.activeInHierarchy);
        Press(KeyCode.Space);
        Run(3f);
        Assert.True(kora.IsSitting());
        for (int i = 0; i < 12 && level.LevelState == LevelState.LayoutStart; i++)
        {
            Press(KeyCode.Space);
            Run(3f);
        }
        Assert.Equal(LevelState.CutsceneComplete, level.LevelState);
        Assert.True(Posted("Sfx/Cutscene/BouPower") && kora == null && player.gameObject.activeInHierarchy);
    }

    private static Level EnterCutscene()
    {
        Boot();
        Priravia.Engine.Options.Lang.CurrentValue = Priravia.Engine.Options.Lang.En;
        GameEngine engine = GameEngine.Instance;
        Level level = engine.GetStory(false).Worlds.SelectMany(w => w.Levels).OfType<Level_S_4_A1>().Single();
        engine.GoToLayout(level.OuterCutscene);
        GameBoot.RunUntil(level.OuterCutscene.LayoutName, 3f);
        Assert.Same(level.OuterCutscene, engine.CurrentLayout);
        return level;
    }

    private static void Press(KeyCode key)
    {
        Input.PressKey(key);
        Run(Step);
    }
}
