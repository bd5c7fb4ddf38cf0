// Stand-in for the InControl input library: PlayerActionSet, a group of actions read from one device (or all), saved and loaded as text.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace InControl
{
	/// <summary>
	/// Registers itself with InputManager, which updates its actions once per frame.
	/// </summary>
	public class PlayerActionSet
	{
		readonly List<PlayerAction> actions = new List<PlayerAction>();

		protected PlayerActionSet()
		{
			Actions = actions.AsReadOnly();
			InputManager.AddActionSet(this);
		}

		public ReadOnlyCollection<PlayerAction> Actions { get; private set; }
		/// <summary>The controller the set reads; null reads every attached controller.</summary>
		public InputDevice Device { get; set; }
		/// <summary>When true, the set's actions read as released while one of them listens for a binding.</summary>
		public bool PreventInputWhileListeningForBinding { get; set; }

		internal PlayerAction ListeningAction { get; set; }

		protected PlayerAction CreatePlayerAction(string name)
		{
			foreach (PlayerAction action in actions)
			{
				if (action.Name == name)
				{
					throw new InControlException("The action set already has an action named '" + name + "'.");
				}
			}
			PlayerAction created = new PlayerAction(name, this);
			actions.Add(created);
			return created;
		}

		/// <summary>Gives every action its default bindings back.</summary>
		public void Reset()
		{
			foreach (PlayerAction action in actions)
			{
				action.ResetBindings();
			}
		}

		/// <summary>
		/// One line per action: its name, then each binding as "Kind:Value" (Key, Mouse, Device,
		/// UnknownDevice), separated by tabs.
		/// </summary>
		public string Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (PlayerAction action in actions)
			{
				text.Append(action.Name);
				foreach (BindingSource binding in action.UnfilteredBindings)
				{
					text.Append('\t').Append(binding.SaveKind).Append(':').Append(binding.SaveValue);
				}
				text.Append('\n');
			}
			return text.ToString();
		}

		/// <summary>
		/// Reads text made by Save: each named action gets exactly the bindings listed; actions not named,
		/// unknown names and unreadable bindings are left out.
		/// </summary>
		public void Load(string data)
		{
			if (data == null)
			{
				return;
			}
			foreach (string rawLine in data.Split('\n'))
			{
				string[] parts = rawLine.TrimEnd('\r').Split('\t');
				PlayerAction action = actions.Find(a => a.Name == parts[0]);
				if (action == null)
				{
					continue;
				}
				List<BindingSource> loaded = new List<BindingSource>();
				for (int i = 1; i < parts.Length; i++)
				{
					BindingSource binding = BindingSource.Parse(parts[i]);
					if (binding != null)
					{
						loaded.Add(binding);
					}
				}
				action.SetBindings(loaded);
			}
		}

		internal void UpdateActions()
		{
			bool blocked = PreventInputWhileListeningForBinding && ListeningAction != null;
			foreach (PlayerAction action in actions)
			{
				action.UpdateState(blocked);
			}
		}

		/// <summary>Offers what was pressed this frame to the listening action, until it takes one.</summary>
		internal void OfferFoundBindings(List<KeyValuePair<BindingSource, InputDevice>> found)
		{
			foreach (KeyValuePair<BindingSource, InputDevice> entry in found)
			{
				if (ListeningAction == null)
				{
					return;
				}
				if (entry.Value != null && Device != null && entry.Value != Device)
				{
					continue;
				}
				ListeningAction.OfferBinding(entry.Key);
			}
		}
	}
}
