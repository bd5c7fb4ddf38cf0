/*
 * A plant that grows out the first time the player touches it. Its child collider tagged
 * ColliderChild is resized from minimum toward maximum and moved along with its size, while the
 * animator plays InToOut. Start places the resize at its minimum and starts the idle sound. While
 * the plant moves, FixedUpdate repositions the collider each physics step. When the resize
 * completes, movement stops and the idle sound resumes. The animator is paused whenever the module
 * is not running.
 */
using Priravia.Behaviours.Fading;
using Priravia.Engine.Tools;
using Fabric;
using UnityEngine;
using Tag = Priravia.Engine.Tools.Tag;

namespace Priravia.Behaviours.Main
{
    public class Plant : MainBehaviourModule
    {
        private const float MIN_COLLIDER_POS = -0.5f;
        private const float MAX_COLLIDER_POS = 0;

        /// <summary>
        /// isAwake lets the plant wake only once; isMoving is true from waking until the resize
        /// reports completion.
        /// </summary>
        private bool isAwake, isMoving;
        private Animator spriteAnimator;
        private Resize colliderResize;

        protected override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            spriteAnimator = GetComponent<Animator>();
            colliderResize = this.GetChildWithTag(Tag.ColliderChild).GetComponent<Resize>();

            colliderResize.FadeInComplete += OnColliderResizeComplete;
        }

        public sealed override void Do1_Start()
        {
            colliderResize.SetCurrentValueToMin();
            UpdatePosition();

            RegisterSelfSound("Sfx/Plant");
            EventManager.Instance.PostEvent("Sfx/Plant/Idle", gameObject);
        }

        public sealed override void Do1_FixedUpdate()
        {
            if (isMoving)
                UpdatePosition();
        }

        protected sealed override void Do1_OnRunningUpdate()
        {
            if (Running)
                spriteAnimator.Unpause();
            else
                spriteAnimator.Pause();
        }

        private void UpdatePosition()
        {
            // Maps the resize's current y from the range [MinValue.y, MaxValue.y] onto [-0.5, 0].
            // For example, halfway between min and max gives a local y of -0.25.
            colliderResize.transform.SetLocalPosition2D(0, Mathf.Lerp(MIN_COLLIDER_POS, MAX_COLLIDER_POS, Mathf.InverseLerp(colliderResize.MinValue.y, colliderResize.MaxValue.y, colliderResize.CurrentValue.y)));
        }

        protected void OnTriggerEnter2D(Collider2D collider)
        {
            if (!isAwake && collider.gameObject.CompareTag("PlayerCollider"))
            {
                isAwake = true;

                // isMoving makes FixedUpdate follow the growing collider until
                // OnColliderResizeComplete clears it.
                isMoving = true;
                colliderResize.FadeIn();
                spriteAnimator.SetTrigger("InToOut");

                EventManager.Instance.PostEvent("Sfx/Plant/Idle", EventAction.StopSound, gameObject);
                EventManager.Instance.PostEvent("Sfx/Plant/InToOut", gameObject);
            }
        }

        private void OnColliderResizeComplete()
        {
            // FixedUpdate stops repositioning from here on, so the collider is placed once more
            // for the value the resize ended on.
            isMoving = false;
            // Result from flickering
            UpdatePosition();

            EventManager.Instance.PostEvent("Sfx/Plant/Idle", gameObject);
        }
    }
}
