using UnityEngine;

namespace Priravia.Engine.Tools
{
    /// <summary>
    /// Pausing an animator stops it on its current frame; unpausing plays on at normal speed.
    /// </summary>
    public static class AnimatorExtension
    {
        public static void Pause(this Animator animator)
        {
            animator.speed = 0f;
        }

        public static void Unpause(this Animator animator)
        {
            animator.speed = 1f;
        }
    }
}
