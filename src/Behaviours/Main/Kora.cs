/*
 * Wraps the Kora character's animator. Is methods compare the current State with one KoraState
 * value. Go methods fire animator triggers, and some pick a dedicated transition trigger when the
 * current state needs one. Facing is stored directly in the sprite's flipX. Collision can be
 * switched off by moving the body and its collider child to the Default layer.
 */
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.StateMachines;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Kora : Character<Kora, KoraState, KoraStateBehaviour>
    {
        private const float WALK_SPEED = 10f;

        [SerializeField]
        private bool goToLeftAtStart;

        private GameObject colliderChild;

        public HorizontalVariation HorizontalVar { get; private set; }
        public VerticalVariation VerticalVar { get; private set; }

        // True = Left, False = Right
        public bool Direction
        {
            // flipX doubles as the facing, so flipping the sprite anywhere else also changes
            // Direction.
            get { return SpriteRenderer.flipX; }
            private set { SpriteRenderer.flipX = value; }
        }

        protected sealed override Transform GetSpriteTransform()
        {
            return this.GetChildWithTag("AnimatedSprite");
        }

        protected sealed override void Do3_Awake()
        {
            var animatedSprite = this.GetChildWithTag("AnimatedSprite");

            HorizontalVar = animatedSprite.GetComponent<HorizontalVariation>();
            VerticalVar = animatedSprite.GetComponent<VerticalVariation>();

            colliderChild = this.GetChildWithTag("PlayerCollider").gameObject;

            // Applies the inspector's starting facing; true faces left.
            Direction = goToLeftAtStart;
        }

        public sealed override void Do1_Start()
        {
            HorizontalVar.StopVariationAndSetValue(0f);
            VerticalVar.StopVariationAndSetValue(0f);
        }

        public void SetCollisionActive(bool active)
        {
            // The collider child has its own layer, so both objects must switch together to turn
            // collision fully on or off.
            gameObject.layer = (int) (active ? Layer.Player1 : Layer.Default);
            colliderChild.layer = (int) (active ? Layer.Player1Collider : Layer.Default);
        }

        public void TurnLeft()
        {
            Direction = true;
        }

        public void TurnRight()
        {
            Direction = false;
        }

        public bool IsIdle()
        {
            return State == KoraState.Idle;
        }

        public bool IsLayingDown()
        {
            return State == KoraState.LayingDown;
        }

        public bool IsSitting()
        {
            return State == KoraState.Sitting;
        }

        public bool IsLookingUp()
        {
            return State == KoraState.LookingUp;
        }

        public bool IsWalking()
        {
            return State == KoraState.Walking;
        }

        public bool IsFalling()
        {
            return State == KoraState.Falling;
        }

        public bool IsFloating()
        {
            return State == KoraState.Floating;
        }

        public bool IsAngry()
        {
            return State == KoraState.Angry;
        }

        public bool IsDefault()
        {
            return State == KoraState.Default;
        }

        public bool IsEndingSit()
        {
            return State == KoraState.EndingSit;
        }

        public void GoIdle()
        {
            // From LookingUp the LookingUp_To_Idle trigger is used; from any other state the plain
            // Idle trigger is used.
            SpriteAnimator.SetTrigger(IsLookingUp() ? "LookingUp_To_Idle" : "Idle");
        }

        public void GoLayingDown()
        {
            SpriteAnimator.SetTrigger("LayingDown");
        }

        public void GoSitting()
        {
            // From LayingDown the LayingDown_To_Sitting trigger is used; any other state uses
            // Sitting.
            SpriteAnimator.SetTrigger(IsLayingDown() ? "LayingDown_To_Sitting" : "Sitting");
        }

        public void GoLookingUp()
        {
            // From Sitting the Sitting_To_LookingUp trigger is used; any other state uses
            // LookingUp.
            SpriteAnimator.SetTrigger(IsSitting() ? "Sitting_To_LookingUp" : "LookingUp");
        }

        public void GoWalking()
        {
            SpriteAnimator.SetTrigger("Walking");
        }

        public void GoFalling()
        {
            SpriteAnimator.SetTrigger("Falling");
        }

        public void GoFloating()
        {
            SpriteAnimator.SetTrigger("Floating");
        }

        public void GoAngry()
        {
            // From Floating the Floating_To_Angry trigger is used; otherwise Angry.
            SpriteAnimator.SetTrigger(IsFloating() ? "Floating_To_Angry" : "Angry");
        }

        public void GoDefault()
        {
            SpriteAnimator.SetTrigger("Default");
        }

        public void GoEndingSit()
        {
            // From Default the Default_To_EndingSit trigger is used; otherwise EndingSit.
            SpriteAnimator.SetTrigger(IsDefault() ? "Default_To_EndingSit" : "EndingSit");
        }
    }
}
