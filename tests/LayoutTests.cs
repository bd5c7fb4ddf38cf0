using Fabric;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Save;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The layout cycle: go to a layout (fade, scene swap, init), restart it, pause (also on losing the focus).
public class LayoutTests
{
    [Fact]
    public void GoToLayoutSwapsTheSceneAfterTheFadeAndInitsTheNewLayout()
    {
        GameBoot.Boot();
        GameEngine engine = GameEngine.Instance;
        engine.GoToLayout(engine.layoutNotes);
        Assert.False(engine.CanClick);
        // The music of the main menu stops at once: the notes have none.
        Assert.Null(engine.CurrentMusic);
        // After 0.9 s the fade out is still running, and the scene swaps only after it.
        EngineLoop.Run(0.9f, GameBoot.Step);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        GameBoot.RunUntil("Notes", 3f);
        Assert.Same(engine.layoutNotes, engine.CurrentLayout);
        Assert.Same(engine.layoutMainMenu, engine.PreviousLayout);
        Assert.True(engine.CanClick);
        // The notes' own init: shown 2.5 s, then back to the main menu.
        EngineLoop.Run(2.6f, GameBoot.Step);
        Assert.Same(engine.layoutMainMenu, engine.NextLayout);
    }

    [Fact]
    public void RestartLayoutReloadsTheSameLayout()
    {
        GameBoot.Boot();
        GameEngine engine = GameEngine.Instance;
        Layout previous = engine.PreviousLayout;
        // Kept to compare after the restart: a destroyed UnityEngine.Object converts to false.
        MainCamera camera = SingletonBehaviour<MainCamera>.Instance;
        bool? changing = null;
        // This records the flag of the last LoadingLayout event. If the event never fires, it
        // stays null and Assert.False fails.
        engine.LoadingLayout += c => changing = c;
        engine.RestartLayout();
        GameBoot.RunUntil("MainMenu", 2f);
        Assert.False(changing);
        Assert.True(engine.LayoutRestarted);
        // The scene's objects are made anew.
        Assert.False(camera);
        Assert.True(SingletonBehaviour<MainCamera>.Instance);
        Assert.Same(engine.layoutMainMenu, engine.CurrentLayout);
        // A restart leaves PreviousLayout as it was.
        Assert.Same(previous, engine.PreviousLayout);
    }

    [Fact]
    public void PauseStopsPauseTimeWhileNormaTimeRunsOn()
    {
        GameBoot.Boot();
        GameEngine engine = GameEngine.Instance;
        engine.TogglePause();
        float pause = engine.PauseTime, norma = engine.NormaTime;
        EngineLoop.Run(1f, GameBoot.Step);
        Assert.Equal(pause, engine.PauseTime);
        // The check uses one decimal place because 60 steps of 1/60 s add float error.
        Assert.Equal(norma + 1f, engine.NormaTime, 1);
        Assert.Equal(1f, EventManager.Instance.GetGlobalParameter(Priravia.Engine.Audio.MixParameters.PAUSE));
        engine.TogglePause();
        EngineLoop.Run(1f, GameBoot.Step);
        // After unpausing, PauseTime goes on from where it stopped, not from the NormaTime it
        // missed.
        Assert.Equal(pause + 1f, engine.PauseTime, 1);
    }

    [Fact]
    public void LosingTheFocusInALevelPausesItAndMutesTheSoundWhenTheOptionSaysSo()
    {
        GameBoot.Boot();
        GameEngine engine = GameEngine.Instance;
        Level level = engine.GetStory(false)[4]["B1"];
        engine.GoToLayout(level);
        GameBoot.RunUntil(level.LayoutName, 5f);
        // With the option off, losing the focus pauses the level but leaves the volume at 0 dB.
        OptionsData.Settings.MuteInBackground.Value = false;
        EngineLoop.SetFocus(false);
        Assert.True(engine.Pause);
        Assert.Equal(0f, MasterDecibels());
        // Getting the focus back does not unpause.
        EngineLoop.SetFocus(true);
        OptionsData.Settings.MuteInBackground.Value = true;
        EngineLoop.SetFocus(false);
        // Already paused, the level stays paused.
        Assert.True(engine.Pause);
        Assert.Equal(-80f, MasterDecibels());
        EngineLoop.SetFocus(true);
        // The volume is restored when the focus returns, even while the game is still paused.
        Assert.Equal(0f, MasterDecibels());
    }

    private static float MasterDecibels()
    {
        CommonResources.MasterMixer.GetFloat("MasterVolume", out float decibels);
        return decibels;
    }

    [Fact]
    public void ChangeInProgressIgnoresOtherRequestsAndSharedMusicPlaysOn()
    {
        GameBoot.Boot();
        GameEngine engine = GameEngine.Instance;
        engine.GoToLayout(engine.layoutStorySelection);
        // A change is already under way, so this request and the restart below are ignored.
        engine.GoToLayout(engine.layoutNotes);
        engine.RestartLayout();
        Assert.Same(engine.layoutStorySelection, engine.NextLayout);
        Assert.False(engine.LayoutRestarted);
        GameBoot.RunUntil("StorySelection", 3f);
        Assert.Same(engine.layoutStorySelection, engine.CurrentLayout);
        // The story selection has the main menu's music: it is neither stopped nor posted again.
        Assert.Equal("Music/Menu/Main", engine.CurrentMusic);
        // There is exactly one post over the whole run, counting the main menu's own start.
        Assert.Single(EventManager.Instance.PostedEvents, e => e.EventName == "Music/Menu/Main");
    }
}
