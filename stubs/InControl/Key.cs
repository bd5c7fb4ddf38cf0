// Stand-in for the InControl input library: Key, the keyboard keys an action can be bound to.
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
}
