/*
 * Provides a generic base for singleton characters. It caches movement, rotation, variation and
 * sprite components in a sealed Do2_Awake, then calls Do3_Awake so subclasses can add their own
 * setup. The sprite-related components are looked up on the transform returned by
 * GetSpriteTransform, which may be a child. The current animation state is kept in State, fed by
 * StateEnter events from every state behaviour of type SB on the sprite animator. The animator is
 * paused whenever the module stops running, and the remaining members are thin wrappers over
 * position, scale, sorting layer and opacity fades.
 */
using System;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Tools;
using Priravia.StateMachines;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// T is the concrete subclass, used for the singleton. Enum is the state type reported by the
    /// SB animator behaviours.
    /// </summary>
    public abstract class Character<T, Enum, SB> : SingletonMainBehaviourModule<T>
        where T : Character<T, Enum, SB>
        where Enum : struct, IConvertible
        where SB : CharacterStateBehaviour<Enum>
    {
        /// <summary>
        /// Serialized so it can be set in the inspector, and exposed read-only through CustomCurve.
        /// </summary>
        [SerializeField]
        private AnimationCurve customCurve;

        /// <summary>
        /// Set only by OnStateChanged. It holds the default of Enum until the first StateEnter
        /// event arrives.
        /// </summary>
        protected Enum State
        {
            get;
            private set;
        }

        protected Animator SpriteAnimator
        {
            get;
            private set;
        }

        protected SpriteRenderer SpriteRenderer
        {
            get;
            private set;
        }

        protected SpriteOpacityFade OpacityFade
        {
            get;
            private set;
        }

        public PositionFade PositionFade
        {
            get;
            private set;
        }

        public MoveTo MoveTo
        {
            get;
            private set;
        }

        public RotateInfinite RotateInfinite
        {
            get;
            private set;
        }

        public RotateTo RotateTo
        {
            get;
            private set;
        }

        public HorizontalVariation SuperHorizontalVar
        {
            get;
            private set;
        }

        public VerticalVariation SuperVerticalVar
        {
            get;
            private set;
        }

        public AnimationCurve CustomCurve
        {
            get
            {
                return this.customCurve;
            }
            private set
            {
                this.customCurve = value;
            }
        }

        /// <summary>
        /// Starts false and the setter swaps the material only on a change. Until the first change,
        /// the renderer keeps whatever material it already had.
        /// </summary>
        private bool affectedByLight;
        public bool AffectedByLight
        {
            get
            {
                return affectedByLight;
            }
            set
            {
                if (affectedByLight != value)
                {
                    affectedByLight = value;
                    // Picks the light-effect or default material depending on the new flag.
                    SpriteRenderer.material = affectedByLight ? CommonResources.LightEffectMaterial : CommonResources.DefaultSpriteMaterial;
                }
            }
        }

        protected sealed override bool StartsActive()
        {
            return true;
        }

        /// <summary>
        /// Override to return a child transform when the sprite renderer, opacity fade and animator
        /// live on a child. The default is this object.
        /// </summary>
        protected virtual Transform GetSpriteTransform()
        {
            return this.transform;
        }

        protected sealed override void Do2_Awake()
        {
            // These six lookups are on the root object. The three below use the sprite transform.
            PositionFade = this.GetComponent<PositionFade>();
            MoveTo = this.GetComponent<MoveTo>();
            RotateInfinite = this.GetComponent<RotateInfinite>();
            RotateTo = this.GetComponent<RotateTo>();
            SuperHorizontalVar = this.GetComponent<HorizontalVariation>();
            SuperVerticalVar = this.GetComponent<VerticalVariation>();

            Transform spriteTransform = GetSpriteTransform();
            SpriteRenderer = spriteTransform.GetComponent<SpriteRenderer>();
            OpacityFade = spriteTransform.GetComponent<SpriteOpacityFade>();
            SpriteAnimator = spriteTransform.GetComponent<Animator>();

            // Runs last, so subclass setup can rely on every cached component.
            Do3_Awake();
        }

        protected virtual void Do3_Awake() { }

        public sealed override void Do1_OnEnable()
        {
            // GetBehaviours returns the SB state behaviours attached to the sprite animator's
            // controller.
            SB[] spriteBehaviours = SpriteAnimator.GetBehaviours<SB>();
            foreach (SB sb in spriteBehaviours)
            {
                // A handler is added on every enable. Because the handler only assigns State,
                // receiving the same event more than once still leaves the same value.
                sb.StateEnter += OnStateChanged;
            }
        }


        protected sealed override void Do1_OnRunningUpdate()
        {
            if (Running)
            {
                SpriteAnimator.Unpause();
            }
            else
            {
                SpriteAnimator.Pause();
            }
            // Subclass hook, called after the animator has been paused or resumed.
            Do2_OnRunningUpdate();
        }

        protected virtual void Do2_OnRunningUpdate() { }

        private void OnStateChanged(Enum state)
        {
            State = state;
        }

        public void SetPosition(Vector2 pos)
        {
            // Moves the root transform, not the sprite transform.
            transform.SetGlobalPosition2D(pos);
        }

        public void SetPosition(float x, float y)
        {
            transform.SetGlobalPosition2D(x, y);
        }

        public void SetScale(float scale)
        {
            // Applies one scale factor to both axes of the root transform.
            transform.SetLocalScale2D(scale, scale);
        }

        public void SetLayer(string layerName)
        {
            // Sorting changes apply to the sprite renderer found through GetSpriteTransform.
            SpriteRenderer.sortingLayerName = layerName;
        }

        public void SetLayer(string layerName, int sortingOrder)
        {
            SpriteRenderer.sortingLayerName = layerName;
            SpriteRenderer.sortingOrder = sortingOrder;
        }

        public void SetInvisible()
        {
            OpacityFade.SetCurrentValueToMin();
        }

        public void SetVisible()
        {
            OpacityFade.SetCurrentValueToMax();
        }

        public void FadeOut(float fadeOutTime)
        {
            OpacityFade.FadeOut(fadeOutTime);
        }

        public void FadeIn(float fadeInTime)
        {
            OpacityFade.FadeIn(fadeInTime);
        }

        /// <summary>
        /// Timing and step order of the blink belong to OpacityFade. This only forwards the three
        /// durations.
        /// </summary>
        public void BlinkOut(float fadeOutTime, float waitTime, float fadeInTime)
        {
            OpacityFade.BlinkOut(fadeOutTime, waitTime, fadeInTime);
        }

        public void BlinkIn(float fadeInTime, float waitTime, float fadeOutTime)
        {
            OpacityFade.BlinkIn(fadeInTime, waitTime, fadeOutTime);
        }

        public void WaitAndFadeOut(float waitTime, float fadeOutTime)
        {
            OpacityFade.WaitAndFadeOut(waitTime, fadeOutTime);
        }

        public void WaitAndFadeIn(float waitTime, float fadeInTime)
        {
            OpacityFade.WaitAndFadeIn(waitTime, fadeInTime);
        }

        public bool IsFading()
        {
            return OpacityFade.IsFading();
        }
    }
}
