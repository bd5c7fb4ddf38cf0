/*
 * Records once, in Awake, whether the parent carries a MovingObject; the object therefore needs a
 * parent.
 */
namespace Priravia.Behaviours.Simple {
	using UnityEngine;
	using Priravia.Behaviours.Main;

	[DisallowMultipleComponent]
	public class StickyWall : MonoBehaviour {
		public bool CanMove { get; private set; }

		protected void Awake() {
			this.CanMove = this.transform.parent.GetComponent<MovingObject>() != null;
		}

	}

}
