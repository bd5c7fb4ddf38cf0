using UnityEngine;

using Priravia.Behaviours.Fading;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// A physical object that can resize when it gets activated.
    /// </summary>
    [RequireComponent(typeof(Resize))]
    public class ResizingObject : MovingObject
    {
        #region Editor Settings

        private Resize resize;

        [SerializeField, Tooltip("On the associated Resize component, MinValue will be set based on the scale of this game object and MaxValue will be set based on ResizeFactor (and MinValue).")]
        private Vector2 resizeFactor = new Vector2(1.0f, 1.0f);

        #endregion

        #region CodedBehaviour overrides
        protected sealed override void Do2_Awake() {
            resize = GetComponent<Resize>();
            // Whatever scale the object has in the scene is the small size, and the big size
            // multiplies it. A scale of (2, 1) with factor (1.5, 3) grows to (3, 3).
            resize.MinValue = transform.localScale;
            resize.MaxValue = Vector2.Scale(resize.MinValue, resizeFactor);

            // We just need to be informed of the end of the movement.
            resize.FadeComplete += OnStopMoving;
            
            // Runs after resize is set up, so subclasses can rely on it in Do3_Awake.
            Do3_Awake();
        }

        protected virtual void Do3_Awake() {}
        

        #endregion

        #region MovingObject overrides
        protected sealed override void Do1_OnTriggered()
        {
            // Moved picks the target: true grows to MaxValue, false shrinks back to the scene
            // scale.
            if (Moved) {
                resize.FadeIn();
            }
            else {
                resize.FadeOut();
            }

            Do2_OnTriggered();
        }

        protected virtual void Do2_OnTriggered() {}

        /// <summary>
        /// Jumps straight to the end size and stops any resize still under way.
        /// </summary>
        protected sealed override void Do1_OnTriggeredInstantly()
        {
            if (Moved) {
                resize.SetCurrentValueToMax();
            }
            else {
                resize.SetCurrentValueToMin();
            }
            resize.StopFade();
        }
        #endregion
    }
}
