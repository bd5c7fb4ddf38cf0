using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Timers;
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// Keeps the neck at a fixed offset from the head-to-body line, so it follows the head and body
    /// as they move.
    /// </summary>
    public class Boss1Neck : MainBehaviourModule
    {
        private const float FALL_Y = -7f;                 // Y-Position that the boss falls to

        // ===== PUBLIC PROPERTIES =====
        public MoveTo MoveTo { get; private set; }        // MoveTo behaviour
        public Vector2 CutsceneStartPosition              // Starting position for the cutscene
        {
            get { return cutsceneStartPosition; }
        }

        // ===== INSPECTOR VARIABLES =====
        [SerializeField]
        private Vector2 cutsceneStartPosition = new Vector2();

        [SerializeField]
        private float fallDelay = 2f;

        // ===== PRIVATE ATTRIBUTES =====
        private HorizontalVariation horizontalVar;        // Variation on the x axis
        private VerticalVariation verticalVar;            // Variation on the y axis
        private Transform headTransform;                  // Head of the boss
        private Transform bodyTransform;                  // Body of the boss
        private Timer timer;                              // Timer for delayed fall

        private float headDistance;
        private float lineDistance;
        private float normalVarMagnitude;
        private float normalVarPeriod;
        private float fastVarMagnitude;
        private float fastVarPeriod;

        #region LifeCycle
        // ===== LIFE CYCLE =====
        protected sealed override bool StartsActive()
        {
            return false;
        }

        /// <summary>
        /// Subscribes to StopMoving before anything moves, so the first arrival of MoveTo turns the
        /// neck active and starts the sway.
        /// </summary>
        protected sealed override void Do1_Awake()
        {
            // Move to
            MoveTo = GetComponent<MoveTo>();
            MoveTo.StopMoving += new GameEngineAction(StartVariations);

            // Variations
            Transform animatedSprite = this.GetChildWithTag("AnimatedSprite");
            horizontalVar = animatedSprite.GetComponent<HorizontalVariation>();
            verticalVar = animatedSprite.GetComponent<VerticalVariation>();

            // Timer
            timer = CreateTimer(fallDelay);
        }

        /// <summary>
        /// The offset is measured once, from the scene layout at start; later moves of the neck
        /// itself are never re-measured.
        /// </summary>
        public sealed override void Do1_Start()
        {
            // Gather references
            headTransform = Boss1Manager.Instance.BossHead;
            bodyTransform = Boss1Manager.Instance.BossBody;

            // Head and body must not share a position, or the ratio below divides by zero.
            Vector2 head = headTransform.position;
            Vector2 body = bodyTransform.position;
            Vector2 neck = transform.position;

            // Calculate the projection of this transform onto the line going from the head to the body
            Vector2 projection = neck.Projection(head, body);

            // Get the distance between the projection and the head (ratio based on head to body distance)
            headDistance = (projection - head).magnitude / (body - head).magnitude;

            // Get the distance between this transform and the line formed by head and body
            lineDistance = (neck - projection).magnitude;

            // Cache variables for variation
            normalVarMagnitude = verticalVar.Magnitude;
            normalVarPeriod = verticalVar.Period;
            // Fast sway is twice as wide and four times as quick, e.g. magnitude 0.5 and period 2
            // give 1 and 0.5.
            fastVarMagnitude = normalVarMagnitude * 2f;
            fastVarPeriod = normalVarPeriod / 4f;
        }

        public sealed override void Do1_Update()
        {
            UpdatePosition();
        }
        #endregion

        #region Public
        // ===== PUBLIC =====
        public void PrepareForCutscene()
        {
            transform.SetGlobalPosition2D(cutsceneStartPosition);
            horizontalVar.StopVariationAndSetValue(0f);
            verticalVar.StopVariationAndSetValue(0f);
        }

        /// <summary>
        /// Unsubscribes itself, so it runs only on the first StopMoving; later arrivals leave
        /// Active unchanged.
        /// </summary>
        public void StartVariations()
        {
            Active = true;
            horizontalVar.ResetVariationAndActivate(false, true);
            verticalVar.ResetVariationAndActivate(false, true);
            MoveTo.StopMoving -= new GameEngineAction(StartVariations);
        }

        public void SetFastVariation(bool fast)
        {
            verticalVar.Magnitude = fast ? fastVarMagnitude : normalVarMagnitude;
            verticalVar.Period = fast ? fastVarPeriod : normalVarPeriod;
        }

        /// <summary>
        /// The perpendicular is the line direction turned a quarter turn counterclockwise and
        /// scaled to lineDistance. This assumes the neck started on that side of the line, since
        /// the measured distance has no sign.
        /// </summary>
        private Vector2 ComputePosition()
        {
            // Get the head and body transforms
            Vector2 head = headTransform.position;
            Vector2 body = bodyTransform.position;

            // Compute a vector perpendicular to the line going from the head to the body
            Vector2 difference = body - head;
            Vector2 perpendicular = new Vector2(-difference.y, difference.x).normalized *
                                         lineDistance;

            // Get the position along the line based on head and body
            Vector2 onLine = Vector2.Lerp(head, body, headDistance);

            // Add the perpendicular vector to the position along the line, and return it
            return onLine + perpendicular;
        }

        private void UpdatePosition()
        {
            transform.SetGlobalPosition2D(ComputePosition());
        }

        public void MoveToPosition()
        {
            MoveTo.MoveToward(ComputePosition());
        }

        /// <summary>
        /// Active goes false first so Update stops pinning the neck to the line and MoveTo can take
        /// over.
        /// </summary>
        public void GoFalling()
        {
            Active = false;
            // Vertical sway is derived from the horizontal values before those are overwritten on
            // the next lines, so the order of these four lines matters.
            verticalVar.Magnitude = horizontalVar.Magnitude * 2f;
            verticalVar.Period = horizontalVar.Period / 4f;
            horizontalVar.Magnitude = fastVarMagnitude;
            horizontalVar.Period = fastVarPeriod;

            // Zero slow distance with high speed lets the fall hit FALL_Y without easing at the
            // end.
            MoveTo.SlowDistance = 0f;
            MoveTo.MaxSpeed = 75f;
            MoveTo.Acceleration = 30f;
            MoveTo.StopMoving += new GameEngineAction(OnFallComplete);
            StartCoroutine(Fall());
        }

        private IEnumerator<object> Fall()
        {
            // The sway keeps running during the fallDelay wait, then stops so it does not shift
            // the falling sprite.
            yield return timer.WaitFor();

            verticalVar.Active = false;
            horizontalVar.Active = false;
            MoveTo.MoveToward(this.transform.position.x, FALL_Y);
        }

        private void OnFallComplete()
        {
        }
        #endregion
    }
}
