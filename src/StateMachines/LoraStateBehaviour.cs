/*
 * Binds the character state behaviour to LoraState, so animator states report a LoraState value on
 * enter and exit.
 */
using Priravia.Behaviours.Main;


using UnityEngine;

namespace Priravia.StateMachines
{
    public class LoraStateBehaviour : CharacterStateBehaviour<LoraState> { }
}
