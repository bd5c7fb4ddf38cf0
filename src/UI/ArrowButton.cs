/*
 * Arrow image buttons placed under a SelectableButton parent: clicking one sends its fixed
 * direction to that parent's Navigate, and Activate lights the arrow briefly before Update
 * switches it back to Off.
 */
namespace Priravia.UI
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    using Priravia.Engine.Core;
    using Priravia.Timers;
    using Priravia.Engine.Tools;

    public abstract class ArrowButton : SimpleImageButton
    {
        private const string OFF = "Off";
        private const string ON = "On";
        /// <summary>
        /// Seconds the arrow stays in its On animation after Activate before Update reverts it.
        /// </summary>
        private const float TIME = 0.1f;

        public ArrowButton(string name, Direction direction) : base(new SpriteControllerInfo(name, OFF, ON))
        {
            this.direction = direction;
        }

        Direction direction;
        public Direction Direction { get { return direction; } }

        SelectableButton parentButton;
        Timer timer;

        protected sealed override void Do1_Awake()
        {
            // Expects the immediate parent transform to hold the SelectableButton that clicks will
            // navigate.
            parentButton = transform.parent.GetComponent<SelectableButton>();
            timer = new NormalTimer(TIME);
        }

        protected void Update()
        {
            // Polled every frame; once the timer has run out the arrow returns to its Off look.
            if (timer.IsDone())
            {
                CurrentAnimation.Value = OFF;
            }
        }

        protected sealed override void Do1_OnClick()
        {
            parentButton.Navigate(direction);
        }

        public void Activate()
        {
            CurrentAnimation.Value = ON;
            timer.Start();
        }
    }
}
