using InControl;
using Priravia.Engine.Control;
using UnityEngine;
using Xunit;

// Controls: the keyboard action set's rebinding rule.
public class BindingTests
{
    [Fact]
    public void KeyOfTheBackActionOrOfALockedSlotIsRefused()
    {
        EngineLoop.Reset();
        KeyboardActions actions = new KeyboardActions();
        // As ControlManager.StartListeningForBinding does for Up's editable slot (W).
        actions.Up.ListenForBindingReplacing(actions.Up.UnfilteredBindings[1]);
        try
        {
            // E is held by Escape, the back action; Space by jump's locked slot.
            foreach (KeyCode key in new[] { KeyCode.E, KeyCode.Space })
            {
                Input.PressKey(key);
                EngineLoop.Step(0.02f);
            }
            Assert.Equal(new BindingSource[] { new KeyBindingSource(Key.UpArrow), new KeyBindingSource(Key.W) }, actions.Up.UnfilteredBindings);
            Assert.Contains(new KeyBindingSource(Key.E), actions.Escape.UnfilteredBindings);
            Assert.Contains(new KeyBindingSource(Key.Space), actions.Player1JumpKeyboard.UnfilteredBindings);
        }
        finally
        {
            actions.Up.StopListeningForBinding();
        }
    }
}
