/*
 * Extension helpers on PlayerAction used by the binding editor and by prompts. They read
 * ActionEditSettings from UserData, test whether a slot or a binding type can be edited, and
 * format binding names in brackets joined by the localized "Or".
 */
using UnityEngine;
using InControl;

using Mouse = InControl.Mouse;
using Priravia.Engine.Options;

namespace Priravia.Engine.Control
{
    public static class PlayerActionExtension
    {
        public static ActionEditSettings EditSettings(this PlayerAction action)
        {
            // An action whose UserData is not ActionEditSettings logs an error and returns null,
            // which CanEditBindingAt treats as not editable.
            if (action.UserData is ActionEditSettings)
            {
                return ((ActionEditSettings)action.UserData);
            }
            Debug.LogError("The PlayerAction '" + action.Name + "' doesn't have edit settings.");
            return null;
        }

        public static string GetNameOfBindingAt(this PlayerAction action, int index)
        {
            // Returns an empty string for an index past the last binding.
            return action.UnfilteredBindings.Count > index ? action.UnfilteredBindings[index].Name : string.Empty;
        }

        public static bool CanEditBindingAt(this PlayerAction action, int index)
        {
            ActionEditSettings settings = action.EditSettings();
            // Example: with MaxAllowedBindings 2, index 2 is refused, and so is any index below
            // FirstEditableBindingIndex.
            return settings != null && index < action.ListenOptions.MaxAllowedBindings
                                    && index >= settings.FirstEditableBindingIndex;
        }

        public static bool CanAcceptBindingType(this PlayerAction action, BindingSource binding)
        {
            // Compares the binding's type with the action's listen options. A null binding or any
            // other type returns false.
            if (binding is KeyBindingSource) 
            {
                return action.ListenOptions.IncludeKeys;
            } 
            else if (binding is MouseBindingSource) 
            {
                return action.ListenOptions.IncludeMouseButtons;
            } 
            else if (binding is DeviceBindingSource) 
            {
                return action.ListenOptions.IncludeControllers;
            }
            else if (binding is UnknownDeviceBindingSource) 
            {
                return action.ListenOptions.IncludeUnknownControllers;
            }
            return false;
        }

        /// <summary>
        /// Example: two bindings give "[first]" + "Or" + "[second]"; no bindings give the localized
        /// "Unassigned" in brackets.
        /// </summary>
        public static string GetBindingsAsString(this PlayerAction action)
        {
            if (action.UnfilteredBindings.Count > 0)
            {
				string result = BindingFormat(action.UnfilteredBindings[0].Name);
                for (int i = 1; i < action.UnfilteredBindings.Count; i++)
                {
                    result += Lang.GetString("Or") + BindingFormat(action.UnfilteredBindings[i].Name);
                }
                return result;
            }
            return BindingFormat(Lang.GetString("Unassigned"));
        }

        public static string GetFirstBindingAsString(this PlayerAction action)
        {
            // Uses the same brackets as GetBindingsAsString, but shows only the first binding, or
            // "Unassigned" when there is none.
            return BindingFormat(action.UnfilteredBindings.Count > 0 ? action.UnfilteredBindings[0].Name : Lang.GetString("Unassigned"));
        }

        private static string BindingFormat(string binding)
        {
            return "[" + binding + "]";
        }
    }
}
