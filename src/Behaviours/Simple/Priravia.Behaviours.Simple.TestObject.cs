/*
 * Singleton sprite driven by a SpriteOpacityFade. Start makes it visible or invisible at once,
 * according to visibleAtStart. SetVisible and SetInvisible stop any running fade and jump to the
 * maximum or minimum opacity. FadeOut starts a timed fade only while the object is flagged
 * visible.
 */
using UnityEngine;

namespace Priravia.Behaviours.Simple {
	using Priravia.Engine.Tools;
	using Priravia.Behaviours.Fading;
	using Priravia.Behaviours.Variation;

	[DisallowMultipleComponent]
	public class TestObject : SingletonBehaviour<TestObject> {
		[SerializeField]
		private bool visibleAtStart;

		private SpriteOpacityFade fade;

		/// <summary>
		/// Start overwrites this initial value before any other method of this class is likely to
		/// read it.
		/// </summary>
		private bool visible = true;
		
		protected override sealed void Do1_Awake() {
			this.fade = this.GetComponent<SpriteOpacityFade>();
		}

		protected void Start() {
			if (this.visibleAtStart) {
				this.SetVisible();
			} else {
				this.SetInvisible();
			}
		}

		public void SetInvisible() {
			this.visible = false;
			this.fade.StopFade(true);
			this.fade.SetCurrentValueToMin();
		}

		public void SetVisible() {
			this.visible = true;
			this.fade.StopFade(true);
			this.fade.SetCurrentValueToMax();
		}

		public void SetPosition(Vector2 pos) {
			this.transform.SetGlobalPosition2D(pos);
		}

		public void ShowAtPosition(Vector2 pos) {
			this.transform.SetGlobalPosition2D(pos);
			this.SetVisible();
		}

		public void FadeOut(float fadeOutTime = 1.5F) {
			// The flag stops a second FadeOut from restarting a fade that is already running or
			// finished.
			if (this.visible) {
				this.visible = false;
				this.fade.FadeOut(fadeOutTime);
			}
		}
	}

}
