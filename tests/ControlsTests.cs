/*
 * Drives the options-menu rebinding path: ControlManager's capture is opened on one slot, a key is
 * pressed, and one engine step lets the capture take it. Each test boots first, so bindings start
 * from their defaults, then checks the bindings after a save and reboot, after a reset, and for
 * refused captures.
 */
using InControl;
using Priravia.Engine.Control;
using Priravia.Engine.Core;
using Priravia.Engine.Save;
using UnityEngine;
using Xunit;

// Controls: rebinding from the options menu (ControlManager's capture), saving, reset, refusals.
public class ControlsTests
{
    // As a binding button does: capture slot index of the action, then press key.
    private static void Rebind(PlayerAction action, int index, KeyCode key)
    {
        // The key is pressed after the capture opens and is read only when the engine steps once,
        // so both the press and the single step are needed.
        ControlManager.Instance.StartListeningForBinding(action, index, null);
        Input.PressKey(key);
        EngineLoop.Step(GameBoot.Step);
    }

    [Fact]
    public void RebindingIsSavedAndSurvivesANewBoot()
    {
        GameBoot.Boot();
        Rebind(ControlManager.Instance.KeyboardActions.RestartLevel, 1, KeyCode.Q);
        Assert.True(GameEngine.Instance.CanClick);
        // The save comes before the reboot, so Q on RestartLevel after the reboot must come back
        // through the saved options.
        OptionsData.Instance.SaveIfNeeded();

        GameBoot.Reboot();
        Assert.Contains(new KeyBindingSource(Key.Q), ControlManager.Instance.KeyboardActions.RestartLevel.UnfilteredBindings);
    }

    [Fact]
    public void ResetRestoresTheDefaultBindings()
    {
        GameBoot.Boot();
        KeyboardActions keyboard = ControlManager.Instance.KeyboardActions;
        Rebind(keyboard.Up, 1, KeyCode.Q);
        Assert.Equal(new KeyBindingSource(Key.Q), keyboard.Up.UnfilteredBindings[1]);
        keyboard.ResetBindings(false);
        // ResetBindings(false) puts Up back to its two defaults in this order, which also removes
        // the Q placed on slot 1.
        Assert.Equal(new BindingSource[] { new KeyBindingSource(Key.UpArrow), new KeyBindingSource(Key.W) }, keyboard.Up.UnfilteredBindings);
    }

    [Fact]
    public void LockedSlotIsNotOpenedAndEscapeEndsACaptureWithoutBinding()
    {
        GameBoot.Boot();
        KeyboardActions keyboard = ControlManager.Instance.KeyboardActions;
        // Escape ends the RestartLevel capture with nothing bound and leaves the menu clickable,
        // and slot 0 of Up does not open, so Q reaches neither action.
        Rebind(keyboard.RestartLevel, 1, KeyCode.Escape);
        Assert.True(GameEngine.Instance.CanClick);
        Rebind(keyboard.Up, 0, KeyCode.Q);
        Assert.Equal(new BindingSource[] { new KeyBindingSource(Key.UpArrow), new KeyBindingSource(Key.W) }, keyboard.Up.UnfilteredBindings);
        Assert.Equal(new BindingSource[] { new KeyBindingSource(Key.R) }, keyboard.RestartLevel.UnfilteredBindings);
    }
}
