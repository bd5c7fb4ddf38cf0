using Priravia.Behaviours.Simple;
using Priravia.Engine.Control;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using InControl;
using UnityEngine;

namespace Priravia.Engine.Options
{
	// [1] Player 1 and Player 2 show their respective side.
	// [2] Player 1 always shows on the right in WhoIsReady menu and on the top in WhichOneIsThis menu. 
	//     Player 2 always shows on the left in WhoIsReady menu and on the bottom in WhichOneIsThis menu.
	public sealed class CoopControls : Option<CoopControls>
	{
		/// <summary>
		/// Getters run during static setup, so ControlManager.Instance must already exist when
		/// CoopControls is first touched.
		/// </summary>
		private static PlayerAction MouseJump1Action() { return ControlManager.Instance.KeyboardActions.Player1JumpMouse; }
		private static PlayerAction MouseJump2Action() { return ControlManager.Instance.KeyboardActions.Player2JumpMouse; }
		private static PlayerAction KeyboardJump1Action() { return ControlManager.Instance.KeyboardActions.Player1JumpKeyboard; }
		private static PlayerAction KeyboardJump2Action() { return ControlManager.Instance.KeyboardActions.Player2JumpKeyboard; }
		private static PlayerAction Controller1Jump1Action() { return ControlManager.Instance.Controller1Actions.Player1Jump; }
		private static PlayerAction Controller2Jump1Action() { return ControlManager.Instance.Controller2Actions.Player1Jump; }
		private static PlayerAction ControllersJump1Action() { return ControlManager.Instance.ControllersActions.Player1Jump; }
		private static PlayerAction ControllersJump2Action() { return ControlManager.Instance.ControllersActions.Player2Jump; }

		public static readonly CoopControls BothOnKeyboard = new CoopControls(0, "BothOnKeyboard", KeyboardJump1Action(), KeyboardJump2Action());
		public static readonly CoopControls TwoControllers = new CoopControls(1, "TwoControllers", Controller1Jump1Action(), Controller2Jump1Action());
		public static readonly CoopControls OneController = new CoopControls(2, "OneController", ControllersJump1Action(), ControllersJump2Action());
		public static readonly CoopControls KeyboardAndMouse = new CoopControls(3, "KeyboardAndMouse", KeyboardJump1Action(), MouseJump1Action());
		public static readonly CoopControls KeyboardAndController = new CoopControls(4, "KeyboardAndController", KeyboardJump1Action(), ControllersJump1Action());
		public static readonly CoopControls MouseAndController = new CoopControls(5, "MouseAndController", MouseJump1Action(), ControllersJump1Action());
		public static readonly CoopControls BothOnMouse = new CoopControls(6, "BothOnMouse", MouseJump1Action(), MouseJump2Action());

		private readonly int leftClickIndex;
		private readonly PlayerAction[] playerActions = new PlayerAction[2];

		/// <summary>
		/// Player1JumpMouse stands for left click. Its slot is remembered because left click isn't
		/// read as a jump here.
		/// </summary>
		private CoopControls(int index, string name, PlayerAction player1Action, PlayerAction player2Action) : base(index, name)
		{
			PlayerAction mouseJump1 = ControlManager.Instance.KeyboardActions.Player1JumpMouse;
			playerActions[0] = player1Action;
			playerActions[1] = player2Action;
			// 0 or 1 for the player on left click, -1 if neither uses it.
			leftClickIndex = (player1Action == mouseJump1 ? 0 : (player2Action == mouseJump1 ? 1 : -1));
		}

		// Element referring to BOU's index [1]. OptionsData.Settings.InvertCoopControls is important here.
		public int LeftClickIndex()
		{
			// The left-click slot swaps with the inversion setting; -1 stays -1.
			return leftClickIndex >= 0 && OptionsData.Settings.InvertCoopControls ? 1 - leftClickIndex : leftClickIndex;
		}

		// Element referring to BOU's index [1]. OptionsData.Settings.InvertCoopControls is important here.
		public bool IsPlayerJumping(int index)
		{
			if (OptionsData.Settings.InvertCoopControls)
				index = 1 - index;
			// Compared after the swap, because leftClickIndex refers to the stored slot.
			if (index == leftClickIndex)
				return false;
			return playerActions[index].WasPressed;
		}

		// Element referring to BOU's index [1]. OptionsData.Settings.InvertCoopControls is important here.
		public string GetPlayerBindings(int index)
		{
			if (OptionsData.Settings.InvertCoopControls)
				index = 1 - index;
			return playerActions[index].GetBindingsAsString();
		}

		// Element referring to BOU's index [1]. OptionsData.Settings.InvertCoopControls is important here.
		public string GetPlayerDevice(int index)
		{
			if (OptionsData.Settings.InvertCoopControls)
				index = 1 - index;
			return playerActions[index].EditSettings().Device;
		}
	}
}
