/*
 * Adds nothing to StandardStateBehaviour; it is a distinct type for the jellyfish attack animator
 * state.
 */
namespace Priravia.StateMachines
{
    public class JellyfishStateAtk : StandardStateBehaviour { }
}
