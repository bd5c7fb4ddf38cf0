/*
 * Shows the name of one binding of an action as read-only text. It refreshes the text whenever
 * ControlManager raises GeneralBindingUpdate and unsubscribes on destroy.
 */
using Priravia.Engine.Control;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;
using UnityEngine.UI;
using InControl;

namespace Priravia.UI
{
    public class LockedBinding : MonoBehaviour
    {
        public TextController textController;
        private PlayerAction action;
        private int index;

        protected void Awake()
        {
            // The empty, untranslated expression makes TextController adopt the text already on
            // the child.
            this.textController = new TextController(this.GetChildWithTag("TextChild").GetComponent<Text>(), new TextExpression(string.Empty, false));
        }

        /// <summary>
        /// Reads textController, so Awake must have run before Init is called.
        /// </summary>
        public void Init(PlayerAction action, int index)
        {
            this.action = action;
            this.index = index;

            this.UpdateText();
            SimpleManualSingleton<ControlManager>.Instance.GeneralBindingUpdate += this.UpdateText;
        }

        protected void OnDestroy()
        {
            SimpleManualSingleton<ControlManager>.Instance.GeneralBindingUpdate -= this.UpdateText;
        }

        private void UpdateText()
        {
            this.textController.SetText(this.action.GetNameOfBindingAt(this.index));
        }
    }
}
