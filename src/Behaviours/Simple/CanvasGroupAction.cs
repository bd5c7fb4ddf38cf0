/*
 * Base for components that the CanvasGroupFader on the same object notifies whenever it turns on
 * or off.
 */
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
	public abstract class CanvasGroupAction : MonoBehaviour
	{
		public abstract void OnCanvasGroupStateChange(bool active);
	}
}
