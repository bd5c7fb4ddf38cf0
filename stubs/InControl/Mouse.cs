// Stand-in for the InControl input library: Mouse, the mouse buttons an action can be bound to.
namespace InControl
{
	public enum Mouse
	{
		LeftButton,
		RightButton,
		Button5,
	}
}
