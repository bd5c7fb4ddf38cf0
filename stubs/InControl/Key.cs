// Stand-in for the InControl input library: Key, the keyboard keys an action can be bound to.
using UnityEngine;

namespace InControl
{
	public enum Key
	{
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow,
		Space,
		Return,
		PadEnter,
		Escape,
		A,
		D,
		E,
		F,
		Q,
		R,
		S,
		W,
		Z,
		F1,
	}

	/// <summary>Reads a Key from the engine stand-in's keyboard (UnityEngine.Input).</summary>
	internal static class KeyReader
	{
		public static KeyCode ToKeyCode(Key key)
		{
			switch (key)
			{
				case Key.UpArrow: return KeyCode.UpArrow;
				case Key.DownArrow: return KeyCode.DownArrow;
				case Key.LeftArrow: return KeyCode.LeftArrow;
				case Key.RightArrow: return KeyCode.RightArrow;
				case Key.Space: return KeyCode.Space;
				case Key.Return: return KeyCode.Return;
				case Key.PadEnter: return KeyCode.KeypadEnter;
				case Key.Escape: return KeyCode.Escape;
				case Key.A: return KeyCode.A;
				case Key.D: return KeyCode.D;
				case Key.E: return KeyCode.E;
				case Key.F: return KeyCode.F;
				case Key.Q: return KeyCode.Q;
				case Key.R: return KeyCode.R;
				case Key.S: return KeyCode.S;
				case Key.W: return KeyCode.W;
				case Key.Z: return KeyCode.Z;
				case Key.F1: return KeyCode.F1;
			}
			return KeyCode.None;
		}

		public static bool IsDown(Key key)
		{
			return Input.GetKey(ToKeyCode(key));
		}
	}
}
