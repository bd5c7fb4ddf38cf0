/*
 * Text button that moves to the story selection layout on click. An optional aura object set in
 * the inspector is shown while the button is selected and hidden when it is unselected; without
 * one, selection changes affect only the text.
 */
namespace Priravia.UI
{
    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class ButtonStartGame : SelectableTextButton
    {
        [SerializeField]
        private GameObject buttonAura;

        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            Singleton<GameEngine>.Instance.GoToLayout(Singleton<GameEngine>.Instance.layoutStorySelection);
        }

        protected sealed override void OnUnselected()
        {
            if (buttonAura != null)
            {
                buttonAura?.SetActive(false);
            }
        }

        protected sealed override void OnSelected()
        {
            if (buttonAura != null)
            {
                buttonAura?.SetActive(true);
            }
        }
    }
}
