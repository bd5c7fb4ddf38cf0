/*
 * Keeps a camera rig centred on a CameraTarget and sizes its orthographic view so the target's
 * area, read from the target's lossy scale, stays fully visible. Assigning CameraTarget moves the
 * rig onto the target, records the level size and ratio, and clears WindowWidth. UpdateCamera runs
 * in Start and every Update but only recomputes when the cached window size differs from the
 * screen, then notifies GameEngine. The camera, background fade and shake interference are all
 * found on the child named CameraChild, and Shake drives that interference.
 */
namespace Priravia.Behaviours.Simple {
	using UnityEngine;
	using Priravia.Engine.Core;
	using Priravia.Engine.Tools;
	using Priravia.Behaviours.Fading;
	using Priravia.Behaviours.Move;
	using Priravia.Behaviours.Variation;

	[DisallowMultipleComponent]
	public class MainCamera : SingletonBehaviour<MainCamera> {
		private const float CAMERA_ZOOM_FACTOR = 0.5F;
        /// <summary>
        /// With a 30-unit-high level and a window at least as wide as the level ratio, UpdateCamera
        /// produces exactly this size: 30 * 0.5 = 15.
        /// </summary>
        public const float REFERENCE_ORTHOGRAPHIC_SIZE = MainCamera.CAMERA_ZOOM_FACTOR*30f;

		private CameraTarget cameraTarget;
		private CameraVariationInterference variationInterference;

		public float LevelWidth { get; private set; }
		public float LevelHeight { get; private set; }
		public float LevelRatio { get; private set; }

		public float WindowWidth { get; private set; }
		public float WindowHeight { get; private set; }
		public float WindowRatio { get; private set; }

		public Camera TheCamera { get; private set; }
		public MoveTo MoveTo { get; private set; }
		public BackgroundColorFade BackgroundColorFade { get; private set; }

		public CameraTarget CameraTarget {
			get {
				return this.cameraTarget;
			}
			set {
				// Assigning the current target again does nothing. Assigning null stores it and
				// logs an error, and UpdateCamera then stays idle.
				if (this.cameraTarget != value) {
					this.cameraTarget = value;
					if (this.cameraTarget != null) {
						this.CameraTarget.SetInstance();
						this.transform.SetGlobalPosition2D(this.CameraTarget.transform.position.x, this.CameraTarget.transform.position.y);
						this.LevelWidth = this.CameraTarget.transform.lossyScale.x;
						this.LevelHeight = this.CameraTarget.transform.lossyScale.y;
						this.LevelRatio = this.LevelWidth / this.LevelHeight;
						this.WindowWidth = 0f;
					} else {
						Debug.LogError("MainCamera error: CameraTarget is null.");
					}
				}
			}
		}

		public float OrthographicSize {
			get {
				return this.TheCamera.orthographicSize;
			}
			private set {
				this.TheCamera.orthographicSize = value;
			}
		}

		protected override sealed void Do1_Awake() {
			this.MoveTo = this.GetComponent<MoveTo>();
			Transform cameraChild = this.transform.GetChildWithName("CameraChild");
			this.TheCamera = cameraChild.GetComponent<Camera>();
			this.BackgroundColorFade = cameraChild.GetComponent<BackgroundColorFade>();
			this.variationInterference = cameraChild.GetComponent<CameraVariationInterference>();
			// This goes through the setter, so the rig is placed on the target during Awake,
			// before Start calls UpdateCamera.
			this.CameraTarget = CameraTarget.Instance;
		}

		protected void Start() {
			this.UpdateCamera();
		}

		protected void Update() {
			this.UpdateCamera();
		}

		private void UpdateCamera() {
			if (this.CameraTarget != null) {
				// Recomputes when the screen size changes or a new target resets the window width
				// to 0; window values start at 0, so the first call always runs.
				if (this.WindowWidth != Screen.width || this.WindowHeight != Screen.height) {
					this.WindowWidth = Screen.width;
					this.WindowHeight = Screen.height;
					this.WindowRatio = this.WindowWidth / this.WindowHeight;
					// Orthographic size is half the visible height. Take a 40x20 level (ratio 2).
					// A window of ratio 2.4 gets 20 * 0.5 = 10, so the height fits exactly. A
					// 1920x1080 window (ratio about 1.78) gets 10 * 2 / 1.78 ≈ 11.25, enlarged so
					// the full 40-unit width still fits.
					if (this.WindowRatio >= this.LevelRatio) {
						this.OrthographicSize = this.LevelHeight * CAMERA_ZOOM_FACTOR;
					} else {
						this.OrthographicSize = this.LevelHeight * CAMERA_ZOOM_FACTOR * (this.LevelRatio / this.WindowRatio);
					}
					// This is reached only when the size was actually recomputed, not on every
					// frame.
					GameEngine.Instance.OnWindowSizeChanged();
				}
			}
		}

		public void Shake(float duration, float intensity, bool checkNotReducing = false) {
			intensity /= 10F;
			// With checkNotReducing, a shake weaker than the one already running is dropped;
			// strength is compared against the first parameter only. Intensity has already been
			// divided by ten, so Shake(1, 3) sets every parameter to 0.3.
			if (checkNotReducing && this.variationInterference.Active && intensity < this.variationInterference.Parameters[0].value) {
				return;
			}
			foreach (InterferenceParameter param in this.variationInterference.Parameters) {
				param.value = intensity;
			}
			this.variationInterference.Duration = duration;
			this.variationInterference.StartInterference();
		}

		public Vector2 GetPosition() {
			return this.transform.position;
		}

		/// <summary>
		/// x and y are fractions of the level's half-size around the camera. With a level 40 units
		/// wide, x = 1 gives camera x + 20 and x = -1 gives camera x - 20.
		/// </summary>
		public Vector2 GetPosition(float x, float y) {
			return new Vector2(this.transform.position.x + x * this.LevelWidth / 2, this.transform.position.y + y * this.LevelHeight / 2);
		}

	}

}
