/*
 * Generic singleton base for key-stone slots. Each derived type passes itself as T, so every slot
 * type has its own instance, and InsertKeyStone fires the Animator's Insert trigger.
 */
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
    public class KeyStoneSlot<T> : SingletonBehaviour<T>
        where T : KeyStoneSlot<T>
    {
        private Animator spriteAnimator;


        protected sealed override void Do1_Awake()
        {
            spriteAnimator = GetComponent<Animator>();
        }

        public void InsertKeyStone()
        {
            spriteAnimator.SetTrigger("Insert");
        }

    } // KeyStoneSlot

} // Priravia.Behaviours.Simple
