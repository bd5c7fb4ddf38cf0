/*
 * Gate flame built from a size fade on itself, a colour fade on the child tagged AnimatedSprite
 * and a light fade on the child tagged LightChild. Activate shows the object and, unless instantly
 * is set, restarts all three fades from their minimum and posts a sound event through Fabric's
 * EventManager. Deactivate simply hides the object.
 */
namespace Priravia.Behaviours.Simple {
	using Fabric;
	using UnityEngine;
	using Priravia.Engine.Tools;
	using Priravia.Behaviours.Fading;

	public class World3GateFlame : MonoBehaviour {
		private SizeFade sizeFade;
		private SpriteColorFade colorFade;
		private LightIntensityFade lightFade;

		protected void Awake() {
			this.sizeFade = this.GetComponent<SizeFade>();
			this.colorFade = this.GetChildWithTag("AnimatedSprite").GetComponent<SpriteColorFade>();
			this.lightFade = this.GetChildWithTag("LightChild").GetComponent<LightIntensityFade>();
		}

		public void Deactivate() {
			this.gameObject.SetActive(false);
		}

		public void Activate(bool instantly = false) {
			// Activating first also runs Awake on an object that has never been active, so the
			// fade references exist before they are used below.
			this.gameObject.SetActive(true);
			// With instantly set, only the object is shown and the fades keep whatever values they
			// last had.
			if (!instantly) {
				this.sizeFade.SetCurrentValueToMin();
				this.colorFade.SetCurrentValueToMin();
				this.lightFade.SetCurrentValueToMin();
				this.sizeFade.FadeIn();
				this.colorFade.FadeIn();
				this.lightFade.FadeIn();
				EventManager.Instance.PostEvent("Sfx/World3GateFlame/Activate", this.gameObject);
			}
		}

	}

}
