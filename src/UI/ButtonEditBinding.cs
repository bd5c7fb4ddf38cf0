/*
 * Options button that shows the name of one binding slot of a player action and lets the user
 * rebind it. Init stores the action and slot, shows the current name and subscribes to the control
 * manager's global binding update; destruction unsubscribes. A click starts listening for a new
 * binding and switches to the Edited look until the manager's callback restores Default and
 * refreshes the text.
 */
namespace Priravia.UI
{
    using UnityEngine.EventSystems;

    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;
    using Priravia.Engine.Control;
    using InControl;
    using UnityEngine;

    public class ButtonEditBinding : SelectableTextImageButton
    {
        public const string OBJECT_NAME = "Images/UI/Buttons/Options/EditableBinding";
        
        public const string DEFAULT = "Default";
        public const string EDITED = "Edited";

        public ButtonEditBinding() : base(new SpriteControllerInfo(OBJECT_NAME, DEFAULT, EDITED))
        { }

        private PlayerAction action;
        private int index;

        /// <summary>
        /// Binding names are shown as given, without translation.
        /// </summary>
        protected sealed override bool TranslateText()
        {
            return false;
        }

        /// <summary>
        /// Must run before any click or text refresh, since both read the stored action and index.
        /// </summary>
        public void Init(PlayerAction action, int index)
        {
            this.action = action;
            this.index = index;
            UpdateText();
            SimpleManualSingleton<ControlManager>.Instance.GeneralBindingUpdate += UpdateText;
        }

        protected sealed override void Do1_OnDestroy()
        {
            SimpleManualSingleton<ControlManager>.Instance.GeneralBindingUpdate -= UpdateText;
        }


        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            SimpleManualSingleton<ControlManager>.Instance.StartListeningForBinding(action, index, OnStopListening);
            CurrentAnimation.Value = EDITED;
        }

        /// <summary>
        /// Passed to StartListeningForBinding as the callback for when listening ends.
        /// </summary>
        private void OnStopListening()
        {
            CurrentAnimation.Value = DEFAULT;
            UpdateText();
        }

        private void UpdateText()
        {
            TextController.SetText(action.GetNameOfBindingAt(index));
        }
    }
}
