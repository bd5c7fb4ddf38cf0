/*
 * Exposes the Lora character's two animator states: Is methods compare State with Default or Trap,
 * and Go methods fire the matching animator trigger.
 */
using Priravia.StateMachines;

namespace Priravia.Behaviours.Main
{
    public class Lora : Character<Lora, LoraState, LoraStateBehaviour>
    {
        public bool IsDefault()
        {
            return State == LoraState.Default;
        }

        public bool IsTrap()
        {
            return State == LoraState.Trap;
        }

        // Transition Methods
        public void GoDefault()
        {
            SpriteAnimator.SetTrigger("Default");
        }

        public void GoTrap()
        {
            SpriteAnimator.SetTrigger("Trap");
        }
    }
}
