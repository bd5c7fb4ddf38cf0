/*
 * Manages menu screens as named groups, each with a CanvasGroupFade and a grid of
 * SelectableButtons, and at most one group is current at a time. SwitchToGroup fades the current
 * group out, marks the menu busy and notifies every CanvasGroupFader. The fade-out's
 * FadeOutComplete then fades in whichever group is current by that time, notifies the faders again
 * and selects a button. Awake also wires keyboard navigation between the buttons of the group's
 * "Menu" child, row by row. The current group and the name registry are static and shared until
 * ClearCanvasManagers resets them.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Fading;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.UI;
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
	[DisallowMultipleComponent]
	public class CanvasGroupManager : MonoBehaviour
	{
		/// <summary>
		/// The group that was current before the last switch, which SelectDefautButton uses to
		/// detect a return to this group's previous group.
		/// </summary>
		private static CanvasGroupManager oldGroup;
		private static Dictionary<string, CanvasGroupManager> groups = new Dictionary<string, CanvasGroupManager>();
		public static CanvasGroupManager CurrentGroup { get; private set; }

		[SerializeField] private bool activeAtStart;
		[SerializeField] [Tooltip("Used to switch group, let empty to not register this group (navigation between button will still generate).")] private string groupName = string.Empty;
		[SerializeField] private CanvasGroupManager previousGroup;
		[SerializeField] private SelectableButton defaultButton;

		private SelectableButton lastSelectedButton;
		private CanvasGroupFade groupFade;

		public static void ClearCanvasManagers()
		{
			CurrentGroup = null;
			groups.Clear();
		}

		public static void SwitchToGroup(string groupName)
		{
			if (groups.ContainsKey(groupName))
			{
				SwitchToGroup(groups[groupName]);
			}
			else
			{
				Debug.LogError("There is no CanvasGroupManager named '" + groupName + "'.");
			}
		}

		/// <summary>
		/// With no current group there is nothing to fade out, so the new group fades in at once,
		/// and switching to the group that is already current does nothing.
		/// </summary>
		public static void SwitchToGroup(CanvasGroupManager group)
		{
			if (CurrentGroup != group)
			{
				oldGroup = CurrentGroup;
				CurrentGroup = group;

				if (oldGroup != null)
				{
					oldGroup.FadeOut();
				}
				else
				{
					OnGroupFadeOutComplete();
				}
			}
		}

		/// <summary>
		/// Static because every named group subscribes it to its own fade-out. It shows
		/// CurrentGroup, so after several quick switches only the latest group fades in.
		/// </summary>
		private static void OnGroupFadeOutComplete()
		{
			if (CurrentGroup != null)
			{
				CurrentGroup.FadeIn();
			}
		}

		public static bool GoBack()
		{
			if (CurrentGroup != null)
			{
				return CurrentGroup.GoToPreviousGroup();
			}

			return false;
		}

		protected void Awake()
		{
			groupFade = GetComponent<CanvasGroupFade>();

			if (groupName != string.Empty)
			{
				// Only named groups subscribe, so the fade-out of an unnamed group never triggers
				// a fade-in.
				groupFade.FadeOutComplete += OnGroupFadeOutComplete;

				if (!groups.ContainsKey(groupName))
				{
					groups.Add(groupName, this);
				}
				else
				{
					Debug.LogError("Another CanvasGroupManager was already registered with name '" + groupName + "'.");
				}
			}

			// Each inner list is one row of buttons ordered left to right, and rows run top to
			// bottom.
			List<List<SelectableButton>> buttonLists = this.GetChildWithTag("Menu").GetComponent<IVerticalMenuElement>().GetButtonLists();

			if (buttonLists.Count > 0)
			{
				if (defaultButton == null)
				{
					// Assumes the first row has at least one button.
					defaultButton = buttonLists[0][0];
				}

				for (int i = 0; i < buttonLists.Count; i++)
				{
					List<SelectableButton> list = buttonLists[i];

					for (int j = 0; j < list.Count - 1; j++)
					{
						list[j].AddNavigation(list[j + 1], Engine.Core.Direction.Right);
					}

					// Link with the previous line

					if (i > 0)
					{
						List<SelectableButton> upList = buttonLists[i - 1];
						// For example, a row of 3 under a row of 1 gives pairButtonsLength 1: the
						// first buttons link Down to each other, and lower buttons 2 and 3 get
						// one-way Up links to upper button 0.
						int pairButtonsLength = Mathf.Min(list.Count, upList.Count);

						// Same lines

						for (int j = 0; j < pairButtonsLength; j++)
						{
							upList[j].AddNavigation(list[j], Engine.Core.Direction.Down);
						}

						// Up to bottom

						if (upList.Count > pairButtonsLength)
						{
							// Upper buttons beyond the shared width point down to the last paired
							// lower button; links pointing back up are only made for the paired
							// ones.
							for (int j = pairButtonsLength; j < upList.Count; j++)
							{
								upList[j].AddOneDirectionNavigation(list[pairButtonsLength - 1], Engine.Core.Direction.Down);
							}
						}

						// Bottom to up

						else if (list.Count > pairButtonsLength)
						{
							for (int j = pairButtonsLength; j < list.Count; j++)
							{
								list[j].AddOneDirectionNavigation(upList[pairButtonsLength - 1], Engine.Core.Direction.Up);
							}
						}
					}
				}
			}
			else if (defaultButton == null)
			{
				Debug.LogError("CanvasGroupManager '" + groupName + "' has no default button.");
			}

			// Init

			if (activeAtStart)
			{
				// An unnamed group active at start stays visible but never becomes CurrentGroup.
				if (groupName != string.Empty)
				{
					if (CurrentGroup == null)
					{
						// Set directly, without fading or notifying faders, because the group is
						// already shown at start.
						CurrentGroup = this;
						SelectDefautButton();
					}
					else
					{
						Debug.LogError("Multiple CanvasGroupManager active at start.");
						DisableGroup();
					}
				}
			}
			else
			{
				DisableGroup();
			}
		}

		private void FadeIn()
		{
			groupFade.FadeIn();
			CanvasGroupFader.OnGroupChange(groupName, true);
			SelectDefautButton();
			GameEngine.Instance.MenuBusy = false;
		}

		private void FadeOut()
		{
			// MenuBusy stays true from the start of a fade-out until the next group fades in.
			GameEngine.Instance.MenuBusy = true;
			// Remembered so that coming back to this group through another group's previousGroup
			// reselects the same button.
			lastSelectedButton = SelectableButton.SelectedButton;
			if (lastSelectedButton != null) { lastSelectedButton.Unselect(); } // Remove visual effect of selection immediatly
			groupFade.FadeOut();
			// CurrentGroup already holds the incoming group here, so faders receive the new
			// group's name with fadingIn false.
			CanvasGroupFader.OnGroupChange(CurrentGroup.groupName, false);
		}

		private void EnableGroup()
		{
			groupFade.EnableGroup();
		}

		private void DisableGroup()
		{
			groupFade.DisableGroup();
		}

		// Utils

		private void SelectDefautButton()
		{
			// The remembered button is used only when the group just left names this one as its
			// previous group, as happens after GoBack. Otherwise the default button is selected.
			SelectableButton firstButton = oldGroup != null && oldGroup.previousGroup == this && lastSelectedButton != null ? lastSelectedButton : defaultButton;
			firstButton.MuteNextSelectionSound();
			firstButton.Select();
		}

		/// <summary>
		/// Returns false without switching when no previous group is set.
		/// </summary>
		private bool GoToPreviousGroup()
		{
			if (previousGroup != null)
			{
				SwitchToGroup(previousGroup);
				return true;
			}

			return false;
		}

	}
}
