// Stand-in for the InControl input library: InputControlType, the controls of a game controller.
namespace InControl
{
	public enum InputControlType
	{
		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight,
		DPadX,
		DPadY,
		LeftStickUp,
		LeftStickDown,
		LeftStickLeft,
		LeftStickRight,
		LeftStickX,
		LeftStickY,
		Action1,
		Action2,
		Action4,
		LeftBumper,
		RightBumper,
		Start,
		Back,
	}
}
