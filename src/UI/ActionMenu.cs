/*
 * Builds the binding rows for one input action under the child tagged Menu, and labels the child
 * tagged TextChild with the action's name. Editable rows are returned so the caller can treat them
 * as selectable buttons; locked rows are built but not returned.
 */
using System.Collections.Generic;
using InControl;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Control;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.UI
{
    public class ActionMenu : MonoBehaviour, IScrollViewElement
    {
        private const string EDITABLE_BINDING_PREFAB = "Prefabs/Basic/EditableBinding";
        private const string LOCKED_BINDING_PREFAB = "Prefabs/Basic/LockedBinding";
        private PlayerAction action;

        public List<SelectableButton> Init(PlayerAction action)
        {
            List<SelectableButton> elementsAdded = new List<SelectableButton>();
            // Init works only once; a second call leaves the menu as it is and returns an empty
            // list.
            if (this.action == null)
            {
                this.action = action;
                this.GetChildWithTag("TextChild").GetComponent<PlacedUpdatableText>().SetText(action.Name);

                Transform menuFather = this.GetChildWithTag("Menu");

                ActionEditSettings settings = action.EditSettings();
                // Example: with HiddenBindings 1, FirstEditableBindingIndex 2 and
                // MaxAllowedBindings 4, index 1 gets a locked row and indices 2 and 3 get editable
                // rows, so two buttons are returned.
                for (int i = settings.HiddenBindings; i < action.ListenOptions.MaxAllowedBindings; i++)
                {
                    if (i >= settings.FirstEditableBindingIndex)
                    {
                        ButtonEditBinding button = Layout.CreateGameObject(EDITABLE_BINDING_PREFAB, menuFather).GetComponent<ButtonEditBinding>();
                        button.Init(action, i);

                        elementsAdded.Add(button);
                    }
                    else
                    {
                        LockedBinding button = Layout.CreateGameObject(LOCKED_BINDING_PREFAB, menuFather).GetComponent<LockedBinding>();
                        button.Init(action, i);
                    }
                }
            }

            return elementsAdded;
        }
    }
}
