/*
 * Binds the character state behaviour to KoraState, so animator states report a KoraState value on
 * enter and exit.
 */
using Priravia.Behaviours.Main;


using UnityEngine;

namespace Priravia.StateMachines
{
    public class KoraStateBehaviour : CharacterStateBehaviour<KoraState> { }
}
