/*
 * Base for objects that turn by a fixed angle over and over on a timer, using the RotateTo
 * component required on the same object. Awake hooks RotateTo's completion event, creates the
 * timer, lets subclasses set up through Do2_Awake, and then registers Sound, so Sound must be
 * valid by that point. Each FixedUpdate, a finished timer adds rotateAngle to the target, starts
 * the turn and restarts the timer for period seconds. Triggering toggles the object on and off,
 * storing the time left in delai so that a later reactivation resumes where it paused.
 */
using Priravia.Behaviours.Move;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    [RequireComponent(typeof(RotateTo))]
    public abstract class AbstractAutoRotatingObject : MainBehaviourModule
    {
        /// <summary>
        /// The minimum <see cref="period"/>.
        /// </summary>
        private const float MIN_PERIOD = 0.1f;

        /// <summary>
        /// The period (in seconds) between each activation.
        /// </summary>
        [SerializeField, Tooltip("The period (in seconds) between each activation.")]
        private float period = 2.0f;

        /// <summary>
        /// The delai before the first activation.
        /// </summary>
        [SerializeField, Tooltip("The delai before the first activation.")]
        private float delai;

        /// <summary>
        /// If true the rotation is active by default, if false it must be activated later by another script.
        /// </summary>
        [Tooltip("If true the rotation is active by default, if false it must be activated later by another script.")]
        public bool startsActive = true;

        [SerializeField]
        private float rotateAngle;

        private RotateTo rotateTo;

        private float currentAngle;

        /// <summary>
        /// The timer responsible for activating this object's movement.
        /// </summary>
        private Priravia.Timers.Timer timer;

        private bool playingSound;

        public float Period
        {
            get { return period; }
        }

        public float Delai
        {
            get { return delai; }
        }

        public abstract string Sound { get; }

        public bool PlayingSound
        {
            get { return playingSound; }
            set
            {
                // Acts only on a real change, so setting the same value again posts no duplicate
                // sound event.
                if (!playingSound.Equals(value)) {
                    playingSound = !playingSound;
                    this.SetSoundPlaying(Sound, playingSound);
                }
            }
        }

        protected sealed override bool StartsActive()
        {
            return startsActive;
        }

        private void OnValidate()
        {
            // Editor clamp: period is at least 0.1 seconds and the delay is never negative.
            period = Mathf.Max(MIN_PERIOD, period);
            delai = Mathf.Max(0, delai);
        }

        protected sealed override void Do1_Awake()
        {
            rotateTo = GetComponent<RotateTo>();
            rotateTo.RotationComplete += OnRotationComplete;
            currentAngle = rotateTo.Angle;
            timer = CreateTimer(1.0f);

            Do2_Awake();

            RegisterSelfSound(Sound);

            // Inactive objects wait for OnTriggered to start the timer.
            if (Active)
                timer.Start(delai);
        }

        protected virtual void Do2_Awake() {}

        public sealed override void Do1_FixedUpdate()
        {
            if (timer.IsDone()) {
                StartRotation();
                // The setter ignores no-op sets, so the sound starts on the first rotation and
                // keeps playing until deactivation.
                PlayingSound = true;
            }
        }

        public sealed override void OnTriggered()
        {
            Active = !Active;

            if (Active)
                timer.Start(delai);
            else {
                // The remaining time replaces the serialized delay, so reactivation waits only for
                // the rest of the interrupted interval. For example, a pause with 0.5 seconds left
                // restarts the rotation 0.5 seconds after reactivation.
                delai = timer.RemainingTime;
                timer.Stop();
                PlayingSound = false;
            }
        }

        private void StartRotation()
        {
            // The target builds up across turns: with an angle of 0 and rotateAngle of 90, the
            // targets are 90, 180, 270 and so on, until OnRotationComplete resyncs it.
            currentAngle += rotateAngle;
            rotateTo.RotateToward(currentAngle);
            timer.Start(period);
        }

        private void OnRotationComplete()
        {
            // After each turn, currentAngle is read back from RotateTo's normalized angle, so the
            // next target adds onto that value.
            rotateTo.NormalizeAngle();
            currentAngle = rotateTo.Angle;
        }
    }
}
