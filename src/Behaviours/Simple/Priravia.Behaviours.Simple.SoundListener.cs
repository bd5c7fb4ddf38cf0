/*
 * Singleton that can be parented to a transform and centred on it, or detached to the scene root
 * and kept across scene loads. It detaches itself when the application quits.
 */
namespace Priravia.Behaviours.Simple {
	using UnityEngine;

	[DisallowMultipleComponent]
	public class SoundListener : SingletonBehaviour<SoundListener> {
		protected void OnApplicationQuit() {
			this.Detach();
		}

		public void AttachTo(Transform parent) {
			// worldPositionStays is false, and the local position is then zeroed, so the listener
			// sits exactly on the parent's origin.
			this.transform.SetParent(parent, false);
			this.transform.localPosition = Vector3.zero;
		}

		public void Detach() {
			if (this.transform.parent != null) {
				// The world position is kept, and the object is now at the root, which
				// DontDestroyOnLoad requires.
				this.transform.SetParent(null, true);
				DontDestroyOnLoad(this.gameObject);
			}
		}

	}

}
