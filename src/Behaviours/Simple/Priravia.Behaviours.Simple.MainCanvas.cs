/*
 * Singleton that caches the Canvas on its own object, points it at MainCamera's camera (assigned
 * in MainCamera's Do1_Awake) and exposes it through a static property.
 */
namespace Priravia.Behaviours.Simple {
	using UnityEngine;

	public class MainCanvas : SingletonBehaviour<MainCanvas> {
		public static Canvas Canvas {
			get {
				return MainCanvas.Instance.TheCanvas;
			}
		}

		public Canvas TheCanvas { get; private set; }

		protected override sealed void Do1_Awake() {
			this.TheCanvas = this.GetComponent<Canvas>();
			this.TheCanvas.worldCamera = MainCamera.Instance.TheCamera;
		}

	}

}
