// Stand-in for the InControl input library: InControlManager, the component of the "InControl" prefab that keeps input running.
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// Holds nothing: the input update runs from InputManager on every frame of the engine stand-in.
	/// </summary>
	public class InControlManager : MonoBehaviour
	{
	}
}
