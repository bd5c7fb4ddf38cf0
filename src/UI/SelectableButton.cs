/*
 * Selection model shared by menu buttons, keeping one current selection in the static
 * SelectedButton. Selected is an observable whose changes drive sounds, subclass hooks and the
 * WasSelected event. A click selects the button, or its topmost parent button, before the subclass
 * click hook runs with the earlier selection state, and a per-direction map lets navigation move
 * selection between linked buttons, skipping inactive ones.
 */
namespace Priravia.UI
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    using Fabric;

    using Priravia.Engine.Audio;
    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;
    using System.Collections.Generic;
    using InControl;

    public abstract class SelectableButton : AbstractButton, IPointerEnterHandler,
        IHorizontalMenuElement, IVerticalMenuElement
    {
        /// <summary>
        /// The button currently selected, or null; written only by OnSelectionChanged.
        /// </summary>
        public static SelectableButton SelectedButton { get; private set; }

        [SerializeField]
        protected string onSelectionSound = "Sfx/Menu/Navigation";

        /// <summary>
        /// Built as ObservableBool, so only real flips reach OnSelectionChanged.
        /// </summary>
        public readonly Observable<bool> Selected = new ObservableBool(false);

        /// <summary>
        /// When false, pointer hover never selects this button.
        /// </summary>
        private bool selectWhenPointed;
        private bool selectable = true;

        /// <summary>
        /// One-shot flag: MuteNextSelectionSound clears it, and the next selection skips its sound
        /// and sets it back.
        /// </summary>
        private bool playSelectedSound = true;

        /// <summary>
        /// When set, clicks and hovers on this button select the parent instead.
        /// </summary>
        protected SelectableButton parentButton;

        /// <summary>
        /// At most one target per direction; the first link added for a direction is kept.
        /// </summary>
        private readonly Dictionary<Direction, SelectableButton> navigation = new Dictionary<Direction, SelectableButton>();

        #region Public methods

        protected SelectableButton(bool selectWhenPointed = true) : base()
        {
            this.selectWhenPointed = selectWhenPointed;
            // Subscribed here so every change of Selected, from any caller, goes through
            // OnSelectionChanged.
            Selected.Register(OnSelectionChanged);
        }

        public bool Selectable
        {
            get { return selectable; }
            set { selectable = value; }
        }

        public event GameEngineAction<SelectableButton> WasSelected;

        private void OnWasSelected()
        {
            if (WasSelected != null)
            {
                WasSelected(this);
            }
        }

        protected sealed override void OnDestroy()
        {
            // Skipped while the engine is quitting; otherwise a destroyed selected button clears
            // the static selection before subclass cleanup.
            if (!Singleton<GameEngine>.Quitting)
            {
                Unselect();
                Do1_OnDestroy();
            }
        }

        protected virtual void Do1_OnDestroy() { }

        public void Select()
        {
            Selected.Value = true;
        }

        public void Unselect()
        {
            Selected.Value = false;
        }

        private void OnSelectionChanged()
        {
            if (Selected)
            {
                // Check that another Selectable was not selected
                if (SelectedButton != null)
                {
                    // Unselecting the previous button runs its own handler, which clears
                    // SelectedButton, before this button claims it.
                    SelectedButton.Unselect();
                }

                // Set this Selectable as the current one
                SelectedButton = this;

                if (playSelectedSound)
                {
                    EventManager.Instance.PostEvent(onSelectionSound);
                }
                else
                {
                    playSelectedSound = true;
                }

                // The subclass hook runs before WasSelected listeners are told.
                OnSelected();
                OnWasSelected();
            }
            else
            {
                // Check that this Selectable was selected
                if (SelectedButton == this)
                {
                    SelectedButton = null;
                }
                OnUnselected();
            }
        }

        protected virtual void OnSelected() { }

        protected virtual void OnUnselected() { }

        protected sealed override bool canEmitSoundOnClick()
        {
            // The click sound plays only while the button is selectable.
            return base.canEmitSoundOnClick() && Selectable;
        }

        protected sealed override void Do1_OnClick()
        {
            // Read before SelectBecauseClicked changes it: clicking an unselected button selects
            // it and passes false, and clicking it again passes true.
            bool alreadySelected = Selected;

            SelectBecauseClicked();
            Do1_OnClick(alreadySelected);
        }

        /// <summary>
        /// Walks up parentButton links to the topmost button and selects it; if it was unselected
        /// and a click sound will play, the selection sound is muted so the two sounds do not both
        /// play.
        /// </summary>
        private void SelectBecauseClicked()
        {
            if (parentButton != null)
            {
                parentButton.SelectBecauseClicked();
            }
            else if (!Selected)
            {
                if (canEmitSoundOnClick())
                {
                    MuteNextSelectionSound();
                }
                Select();
            }
        }

        protected abstract void Do1_OnClick(bool alreadySelected);

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hover selects only if the button is selectable, accepts pointer selection and the
            // engine allows clicks; the parent's own flags are checked again when forwarding.
            if (Selectable && selectWhenPointed && Singleton<GameEngine>.Instance.CanClick)
            {
                if (parentButton != null)
                {
                    parentButton.OnPointerEnter(eventData);
                }
                else
                {
                    Select();
                }
            }
        }

        public void MuteNextSelectionSound()
        {
            playSelectedSound = false;
        }

        /// <summary>
        /// Links both ways using the direction's Inverse; a null direction adds nothing.
        /// </summary>
        public void AddNavigation(SelectableButton button, Direction direction)
        {
            if (direction != null)
            {
                AddNavigation(button, direction, direction.Inverse);
            }
        }

        public void AddNavigation(SelectableButton button, Direction direction, Direction inverse)
        {
            if (button != null)
            {
                AddOneDirectionNavigation(button, direction);
                button.AddOneDirectionNavigation(this, inverse);
            }
        }

        public void AddOneDirectionNavigation(SelectableButton button, Direction direction)
        {
            // Null and None directions are ignored, as is any direction already linked.
            if (direction != null && direction != Direction.None && !navigation.ContainsKey(direction))
            {
                navigation.Add(direction, button);
            }
        }

        /// <summary>
        /// Only a selected button navigates. It follows the link in the given direction, and an
        /// inactive target is passed over by following that target's own link the same way: with A
        /// to B to C rightwards and B inactive, moving right from A selects C. If the chain ends,
        /// selection stays put.
        /// </summary>
        public void Navigate(Direction direction)
        {
            if (Selected)
            {
                bool searching = true;
                var current = this;

                while (searching)
                {
                    if (current.navigation.ContainsKey(direction))
                    {
                        current = current.navigation[direction];
                        if (current.gameObject.activeInHierarchy)
                        {
                            current.Select();
                            searching = false;
                        }
                    }
                    else
                    {
                        searching = false;
                    }
                }

                // The subclass hook runs after the search, even when nothing new was selected.
                Do1_Navigate(direction);
            }
        }

        public virtual void Do1_Navigate(Direction direction) { }

        /// <summary>
        /// As a menu element the button presents itself as a one-by-one grid and a one-item list.
        /// </summary>
        public List<List<SelectableButton>> GetButtonLists()
        {
            var buttons = new List<List<SelectableButton>>();
            buttons.Add(new List<SelectableButton>(new SelectableButton[] { this }));
            return buttons;
        }

        public List<SelectableButton> GetButtons()
        {
            var buttons = new List<SelectableButton>();
            buttons.Add(this);
            return buttons;
        }

        #endregion
    }
}
