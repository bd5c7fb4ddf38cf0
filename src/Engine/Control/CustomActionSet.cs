/*
 * Base class for this project's InControl action sets. CreateAction builds each PlayerAction with
 * listen options that follow the subclass's device family, attaches ActionEditSettings as UserData
 * and adds the default bindings. While a binding is being listened for, OnBindingFound resolves
 * conflicts across every action in the set. OnBindingAdded then ends the session through
 * ControlManager and marks the options as changed.
 */
using Priravia.Engine.Tools;
using UnityEngine;
using InControl;

namespace Priravia.Engine.Control
{
    public abstract class CustomActionSet : PlayerActionSet
    {
        protected abstract PlayerAction BackAction { get; }

        protected abstract bool IsForControllers();
        protected abstract string GetDevice(PlayerAction action);

        // -----------------------------------------

        protected CustomActionSet()
        {
            // Actions keep reporting input while a binding is listened for, which lets
            // ControlManager see Escape or Back and cancel the session.
            PreventInputWhileListeningForBinding = false;
        }

        protected PlayerAction CreateAction(string name, BindingSource[] defaultBindings, 
                                            int hiddenBindings = 0, int lockedBindings = 0, int maxBindings = 0, bool noMouse = false, bool noKeyboard = false)
        {
            PlayerAction action = CreatePlayerAction("Control." + name);
			
			BindingListenOptions options = new BindingListenOptions();

			action.ListenOptions = options;
			options.AllowDuplicateBindingsPerSet = true;
			// Controller sets listen only for controllers. Other sets listen for keys and mouse
			// buttons, unless noKeyboard or noMouse removes one of them.
			options.IncludeControllers = IsForControllers();
			options.IncludeKeys = !(IsForControllers() || noKeyboard);
			options.IncludeMouseButtons = !(IsForControllers() || noMouse);
			options.IncludeModifiersAsFirstClassKeys = true;
			options.IncludeMouseScrollWheel = false;
			options.IncludeNonStandardControls = true;
			options.IncludeUnknownControllers = false;
			// A positive maxBindings wins; otherwise the limit is the number of defaults, with a
			// floor of 1. For example, Escape's three defaults give 3, FullScreen's single default
			// gives 1, and Player1JumpKeyboard's maxBindings of 2 gives 2.
			options.MaxAllowedBindings = (uint) ( maxBindings > 0 ? maxBindings : Mathf.Max(defaultBindings.Length, 1) );
			options.MaxAllowedBindingsPerType = 0U;
			options.RejectRedundantBindings = false;
			options.UnsetDuplicateBindingsOnSet = false;
			options.OnBindingFound = OnBindingFound;
			options.OnBindingAdded = OnBindingAdded;
			options.OnBindingRejected = OnBindingRejected;

            // GetDevice runs after the options are set, because KeyboardActions.GetDevice reads
            // IncludeKeys to choose between the keyboard and mouse labels.
            action.UserData = new ActionEditSettings(hiddenBindings, lockedBindings, GetDevice(action));

            // A subclass hook, called once the options and edit settings exist but before any
            // defaults are added.
            Do1_RegisterAction(action);

            try
            {
                // An exception stops the rest of this action's defaults from being added. It is
                // logged rather than rethrown, so the set's construction continues and the action
                // is still returned.
                foreach (BindingSource defaultBinding in defaultBindings)
                {
                    action.AddDefaultBinding(defaultBinding);
                }
            }
            catch (InControlException e)
            {
                Debug.LogException(e);
            }

            return action;
        }

        protected virtual void Do1_RegisterAction(PlayerAction action) { }

        protected virtual bool IsBlockedBinding(BindingSource binding)
        {
            return false;
        }

        /// <summary>
        /// Returning false rejects the binding. The first action found holding it decides the
        /// outcome. If that is the same action, the binding is accepted. If it is another action
        /// other than BackAction, whose holding index is editable and which accepts the type of the
        /// binding being replaced, that action takes a clone of the replaced binding, so the two
        /// actions swap. Anything else is rejected. When adding rather than replacing,
        /// ReplaceBinding is null, so CanAcceptBindingType returns false and any conflict is
        /// rejected.
        /// </summary>
        protected virtual bool OnBindingFound(PlayerAction action, BindingSource binding)
        {
            if (IsBlockedBinding(binding))
            {
                return false;
            }

            foreach (var actionToTest in Actions)
            {
                int index = actionToTest.UnfilteredBindings.IndexOf(binding);
                if (index >= 0)
                {
                    // If the same action, then ignore
                    if (actionToTest == action)
                    {
                        return true;
                    }

                    // If one of the editable binding of the other action can host the new binding, then use that binding.
                    else if (actionToTest != BackAction  // Locking
                        && index >= actionToTest.EditSettings().FirstEditableBindingIndex
                        && actionToTest.CanAcceptBindingType(action.ListenOptions.ReplaceBinding))
                    {
                        actionToTest.ReplaceBinding(binding, action.ListenOptions.ReplaceBinding.GenericClone());

                        // Listeners are notified because another action's bindings changed.
                        ControlManager.Instance.OnGeneralBindingUpdate();
                        return true;
                    }

                    // If already taken, then deny
                    return false;
                }
            }

            // Everything is fine
            return true;
        }

        protected virtual void OnBindingAdded(PlayerAction action, BindingSource binding)
        {
            ControlManager.Instance.StopListeningForBinding();
            SimpleManualSingleton<Save.OptionsData>.Instance.SetChanged();
        }

        #region Debuging

        private void OnBindingRejected(PlayerAction action, BindingSource binding, BindingSourceRejectionType reason)
        {
        }
        #endregion

        /// <summary>
        /// True if any action in the set was pressed this frame. ControlManager uses this to detect
        /// that the player switched device families.
        /// </summary>
        public bool AnyActionPressed()
        {
            foreach (PlayerAction action in Actions)
            {
                if (action.WasPressed)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
