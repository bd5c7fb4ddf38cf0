// Stand-in for the InControl input library: Mouse, the mouse buttons an action can be bound to.
using UnityEngine;

namespace InControl
{
	public enum Mouse
	{
		LeftButton,
		RightButton,
		Button5,
	}

	/// <summary>Reads a Mouse button from the engine stand-in's mouse (UnityEngine.Input).</summary>
	internal static class MouseReader
	{
		/// <summary>The engine's button index: 0 left, 1 right, 4 the fifth button.</summary>
		public static int ButtonIndex(Mouse button)
		{
			switch (button)
			{
				case Mouse.LeftButton: return 0;
				case Mouse.RightButton: return 1;
				default: return 4;
			}
		}

		public static bool IsDown(Mouse button)
		{
			return Input.GetMouseButton(ButtonIndex(button));
		}

		public static string Name(Mouse button)
		{
			switch (button)
			{
				case Mouse.LeftButton: return "Left Mouse";
				case Mouse.RightButton: return "Right Mouse";
				default: return "Mouse 5";
			}
		}
	}
}
