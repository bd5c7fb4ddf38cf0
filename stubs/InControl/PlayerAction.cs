// Stand-in for the InControl input library: PlayerAction, one named action with its bindings, its state and its listening for a new binding.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
	/// <summary>
	/// Pressed while any of its bindings is; the state is updated once per frame by InputManager.
	/// </summary>
	public class PlayerAction
	{
		readonly PlayerActionSet owner;
		readonly List<BindingSource> defaultBindings = new List<BindingSource>();
		readonly List<BindingSource> bindings = new List<BindingSource>();

		internal PlayerAction(string name, PlayerActionSet owner)
		{
			Name = name;
			this.owner = owner;
			ListenOptions = new BindingListenOptions();
			UnfilteredBindings = bindings.AsReadOnly();
		}

		public string Name { get; private set; }
		/// <summary>Free for the game's own data.</summary>
		public object UserData { get; set; }
		public BindingListenOptions ListenOptions { get; set; }
		/// <summary>The current bindings, in order.</summary>
		public ReadOnlyCollection<BindingSource> UnfilteredBindings { get; private set; }

		public bool IsPressed { get; private set; }
		/// <summary>True on the frame the action became pressed.</summary>
		public bool WasPressed { get; private set; }

		/// <summary>Adds a binding that Reset brings back; the action gets it now too.</summary>
		public void AddDefaultBinding(BindingSource binding)
		{
			if (binding == null)
			{
				throw new InControlException("A default binding of '" + Name + "' is null.");
			}
			if (defaultBindings.Contains(binding))
			{
				throw new InControlException("'" + Name + "' already has the default binding " + binding.Name + ".");
			}
			defaultBindings.Add(binding);
			if (!bindings.Contains(binding))
			{
				bindings.Add(binding);
			}
		}

		/// <summary>
		/// Puts replaceWith in the slot of findBinding. Nothing happens if the action lacks findBinding;
		/// if it already has replaceWith elsewhere, findBinding is only removed.
		/// </summary>
		public void ReplaceBinding(BindingSource findBinding, BindingSource withBinding)
		{
			int index = bindings.IndexOf(findBinding);
			if (index < 0 || withBinding == null)
			{
				return;
			}
			int existing = bindings.IndexOf(withBinding);
			if (existing >= 0 && existing != index)
			{
				bindings.RemoveAt(index);
			}
			else
			{
				bindings[index] = withBinding;
			}
		}

		/// <summary>
		/// The next key, mouse button or control pressed is offered as a new binding. It takes the place of
		/// ListenOptions.ReplaceBinding when that is set and held by the action, else it is added.
		/// </summary>
		public void ListenForBinding()
		{
			owner.ListeningAction = this;
		}

		public void ListenForBindingReplacing(BindingSource binding)
		{
			ListenOptions.ReplaceBinding = binding;
			ListenForBinding();
		}

		public void StopListeningForBinding()
		{
			if (owner.ListeningAction == this)
			{
				owner.ListeningAction = null;
			}
		}

		// ------------------------------------------------------------------

		internal void ResetBindings()
		{
			bindings.Clear();
			bindings.AddRange(defaultBindings);
		}

		internal void SetBindings(List<BindingSource> newBindings)
		{
			bindings.Clear();
			foreach (BindingSource binding in newBindings)
			{
				if (!bindings.Contains(binding))
				{
					bindings.Add(binding);
				}
			}
		}

		internal bool HasBinding(BindingSource binding)
		{
			return bindings.Contains(binding);
		}

		internal void RemoveBinding(BindingSource binding)
		{
			bindings.Remove(binding);
		}

		internal void UpdateState(bool blocked)
		{
			float value = 0f;
			if (!blocked)
			{
				foreach (BindingSource binding in bindings)
				{
					value = Math.Max(value, binding.GetValue(owner.Device));
				}
			}
			bool wasPressedBefore = IsPressed;
			IsPressed = value > 0f;
			WasPressed = IsPressed && !wasPressedBefore;
		}

		bool Accepts(BindingSource binding)
		{
			if (binding is KeyBindingSource) return ListenOptions.IncludeKeys;
			if (binding is MouseBindingSource) return ListenOptions.IncludeMouseButtons;
			if (binding is DeviceBindingSource) return ListenOptions.IncludeControllers;
			if (binding is UnknownDeviceBindingSource) return ListenOptions.IncludeUnknownControllers;
			return false;
		}

		/// <summary>
		/// Offers a binding found while listening: checks, OnBindingFound, then add or replace,
		/// end of listening and OnBindingAdded; or OnBindingRejected and listening goes on.
		/// </summary>
		internal void OfferBinding(BindingSource binding)
		{
			BindingListenOptions options = ListenOptions;
			if (!Accepts(binding))
			{
				return;
			}
			BindingSource replace = options.ReplaceBinding;
			bool replacing = replace != null && bindings.Contains(replace);

			if (bindings.Contains(binding) && !binding.Equals(replace))
			{
				Reject(binding, BindingSourceRejectionType.DuplicateBindingOnAction);
				return;
			}
			if (!replacing && options.MaxAllowedBindings > 0 && bindings.Count >= options.MaxAllowedBindings)
			{
				Reject(binding, BindingSourceRejectionType.MaxAllowedBindingsReached);
				return;
			}
			if (options.OnBindingFound != null && !options.OnBindingFound(this, binding))
			{
				Reject(binding, BindingSourceRejectionType.RejectedByOnBindingFound);
				return;
			}
			if (options.UnsetDuplicateBindingsOnSet)
			{
				foreach (PlayerAction other in owner.Actions)
				{
					if (other != this) other.RemoveBinding(binding);
				}
			}
			else if (!options.AllowDuplicateBindingsPerSet)
			{
				foreach (PlayerAction other in owner.Actions)
				{
					if (other != this && other.HasBinding(binding))
					{
						Reject(binding, BindingSourceRejectionType.DuplicateBindingOnActionSet);
						return;
					}
				}
			}

			if (replacing)
			{
				ReplaceBinding(replace, binding);
			}
			else
			{
				bindings.Add(binding);
			}

			StopListeningForBinding();
			if (options.OnBindingAdded != null)
			{
				options.OnBindingAdded(this, binding);
			}
		}

		void Reject(BindingSource binding, BindingSourceRejectionType reason)
		{
			if (ListenOptions.OnBindingRejected != null)
			{
				ListenOptions.OnBindingRejected(this, binding, reason);
			}
		}
	}
}
