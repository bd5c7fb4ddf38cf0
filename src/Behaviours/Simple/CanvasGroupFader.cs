/*
 * Shows or hides a UI element depending on which CanvasGroupManager group is current. Every fader
 * sits in a static list, and CanvasGroupManager broadcasts each switch through OnGroupChange: once
 * with fadingIn false as the old group starts fading out, and once with true as the new group
 * fades in. A fader whose group membership disagrees with its state fades its AbstractFade
 * components and notifies its CanvasGroupAction components. Awake sets the starting state
 * instantly, without fading.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Fading;
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
	[DisallowMultipleComponent]
	public class CanvasGroupFader : MonoBehaviour
	{
		private static List<CanvasGroupFader> instances = new List<CanvasGroupFader>();

		[SerializeField] private bool waitForNewGroupFadeIn;
		[SerializeField] private bool activeAtStart;
		/// <summary>
		/// Split on '|' with empty pieces dropped, so an empty string yields no groups and the
		/// fader only ever fades out.
		/// </summary>
		[SerializeField] [Tooltip("CanvasGroupManager names, separated with \'|\'")] private string activeForGroups = string.Empty;
		[SerializeField] [Tooltip("Fades directly attached to this object are automatically added to this list.")] private List<AbstractFade> associatedFades = new List<AbstractFade>();

		private List<CanvasGroupAction> actions = new List<CanvasGroupAction>();
		private List<string> groups = new List<string>();
		private bool active = false;

		public static void OnGroupChange(string newGroup, bool fadingIn)
		{
			foreach (CanvasGroupFader fader in instances)
			{
				fader.HandleGroupChange(newGroup, fadingIn);
			}
		}

		protected void Awake()
		{
			instances.Add(this);

			// Fades and actions are collected from this object only, and fades on other objects
			// must be listed in the inspector.
			associatedFades.AddRange(GetComponents<AbstractFade>());
			actions.AddRange(GetComponents<CanvasGroupAction>());

			foreach (string group in activeForGroups.Split('|'))
			{
				if (group != string.Empty) { groups.Add(group); }
			}

			if (activeAtStart)
			{
				Enable();
			}
			else
			{
				Disable();
			}
		}

		protected void OnDestroy()
		{
			instances.Remove(this);
		}

		private void HandleGroupChange(string newGroup, bool fadingIn)
		{
			// Active faders react only to the fading-out call. Inactive faders react to that call
			// too, or to the fading-in call when waitForNewGroupFadeIn is set. For example, an
			// inactive fader with wait set that lists "Options" ignores ("Options", false), then
			// on ("Options", true) the test true == true passes and FadeIn runs.
			if (fadingIn == (waitForNewGroupFadeIn && !active) &&
					 active != groups.Contains(newGroup))
			{
				if (active)
				{
					FadeOut();
				}
				else
				{
					FadeIn();
				}
			}
		}

		private void FadeIn()
		{
			active = true;

			foreach (AbstractFade fade in associatedFades)
			{
				fade.FadeIn();
			}

			foreach (CanvasGroupAction fade in actions)
			{
				fade.OnCanvasGroupStateChange(true);
			}
		}

		private void FadeOut()
		{
			active = false;

			foreach (AbstractFade fade in associatedFades)
			{
				fade.FadeOut();
			}

			foreach (CanvasGroupAction fade in actions)
			{
				fade.OnCanvasGroupStateChange(false);
			}
		}

		private void Enable()
		{
			active = true;

			foreach (AbstractFade fade in associatedFades)
			{
				fade.SetCurrentValueToMax();
			}

			foreach (CanvasGroupAction fade in actions)
			{
				fade.OnCanvasGroupStateChange(true);
			}
		}

		private void Disable()
		{
			active = false;

			foreach (AbstractFade fade in associatedFades)
			{
				fade.SetCurrentValueToMin();
			}

			foreach (CanvasGroupAction fade in actions)
			{
				fade.OnCanvasGroupStateChange(false);
			}
		}
	}
}
