/*
 * Base class for components run by the BehaviourManager on the same game object; the manager calls
 * ModuleAwake, Do1_Start and the update hooks instead of Unity. Each module has Active, which it
 * sets itself, and Running, which is true only when it is active and its manager runs. A change in
 * Running fires RunningUpdate and Do1_OnRunningUpdate. Sounds and particle systems registered here
 * are paused and resumed through that event. HasUpdate and HasFixedUpdate use reflection to tell
 * the manager which hooks the module overrides.
 */
using System.Collections.Generic;
using UnityEngine;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Timers;

namespace Priravia.Behaviours
{
	/// <summary>
	/// Unity adds the manager if it is missing; ModuleAwake fetches it, and every clock and timer
	/// call goes through it.
	/// </summary>
	[RequireComponent(typeof(BehaviourManager))]
	public abstract class BehaviourModule : MonoBehaviour
	{
		protected static readonly Vector3 MIN_SCALE_VECTOR = new Vector3(1e-05f, 1e-05f, 1); // Min scale on x and y axis.

		protected const float MIN_SCALE = 1e-05f;
		protected const float MIN_SPEED = 0.1f;
		protected const float MIN_DELAY = 0.1f;
		protected const float MIN_RANGE = 0f;

		/// <summary>
		/// Both flags are overwritten in ModuleAwake before any hook runs.
		/// </summary>
		private bool active = true;
		private bool running = true;

		private List<string> selfSounds = new List<string>();
		private List<string> globalSounds = new List<string>();
		private List<ParticleSystem> particleSystems = new List<ParticleSystem>();

		protected BehaviourManager Manager { get; private set; }

		public bool Active
		{
			get { return active; }
			// A change first calls OnActiveUpdate, then recomputes Running, which may fire the
			// running events.
			set
			{
				if (value == active)
				{
					return;
				}
				active = value;

				OnActiveUpdate();

				UpdateRunning();
			}
		}
		protected bool Running
		{
			get { return running; }
			private set
			{
				if (running != value)
				{
					running = value;

					OnRunningUpdate();
				}
			}
		}

		protected event GameEngineAction RunningUpdate;

		/// <summary>
		/// Called by the core when its Running changes and by Active's setter; Manager is read
		/// here, so this needs ModuleAwake to have run.
		/// </summary>
		public void UpdateRunning()
		{
			Running = active && Manager.Running;
		}
		public virtual bool HasFixedUpdate()
		{
			// Uses reflection to check whether the runtime type's Do1_FixedUpdate is an override;
			// the base version only logs a warning.
			return GetType().GetMethod(nameof(Do1_FixedUpdate)).IsOverride();
		}
		public virtual bool HasUpdate()
		{
			return GetType().GetMethod(nameof(Do1_Update)).IsOverride();
		}

		#region Module Callbacks

		/// <summary>
		/// Sets the fields directly, without the setters, so no events fire during setup. It then
		/// calls Do1_Awake, and fires OnRunningUpdate once so handlers registered in Do1_Awake,
		/// such as the sound and particle pause handlers, receive the initial state.
		/// </summary>
		public void ModuleAwake()
		{
			Manager = GetComponent<BehaviourManager>();
			
			active = StartsActive();
			running = active && Manager.Running;

			Do1_Awake();

			OnRunningUpdate();
		}
		protected virtual void OnDestroy()
		{
			// Nothing by default.
		}

		protected virtual void OnActiveUpdate()
		{
			// Nothing by default.
		}
		protected void OnRunningUpdate()
		{
			if (RunningUpdate != null)
			{
				RunningUpdate();
			}
			Do1_OnRunningUpdate();
		}
		protected virtual void Do1_OnRunningUpdate()
		{
			// Nothing by default.
		}

		protected virtual void Do1_Awake()
		{
			// Nothing by default.
		}
		public virtual void Do1_OnEnable()
		{
			// Nothing by default.
		}
		public virtual void Do1_Start()
		{
			// Nothing by default.
		}
		public virtual void Do1_OnDisable()
		{
			// Nothing by default.
		}

		public virtual void Do1_FixedUpdate()
		{
			// Logs if reached without an override; the core calls it only for modules that
			// HasFixedUpdate reports.
			Debug.LogWarning(GetType().Name + ".FixedUpdate: This method should not be executed unless overridden.");
		}
		public virtual void Do1_Update()
		{
			Debug.LogWarning(GetType().Name + ".Update: This method should not be executed unless overridden.");
		}

		#endregion

		/// <summary>
		/// Gives the initial Active value read in ModuleAwake.
		/// </summary>
		protected abstract bool StartsActive();
		protected float GetCurrentTime()
		{
			return Manager.GetCurrentTime();
		}
		protected Timer CreateTimer(float duration = 1f)
		{
			return Manager.CreateTimer(duration);
		}

		public bool IsActive()
		{
			return Active;
		}

		protected void RegisterSelfSound(string sound)
		{
			// Null or empty names are ignored. The pause handler is subscribed once, on the first
			// registration. A name registered twice is stored twice and gets each pause or unpause
			// event twice.
			if (sound == null || sound == string.Empty)
				return;
			if (selfSounds.Count == 0)
			{
				RunningUpdate += UpdateSelfSoundsForPause;
			}
			selfSounds.Add(sound);
		}
		protected void RegisterGlobalSound(string sound)
		{
			if (sound == null || sound == string.Empty)
				return;
			if (globalSounds.Count == 0)
			{
				RunningUpdate += UpdateGlobalSoundsForPause;
			}
			globalSounds.Add(sound);
		}

		protected void RegisterParticleSystem(ParticleSystem particleSystem)
		{
			if (particleSystem == null)
				return;
			if (particleSystems.Count == 0)
			{
				RunningUpdate += UpdateParticlesForPause;
			}
			particleSystems.Add(particleSystem);
		}
		protected void RegisterParticleSystems(IEnumerable<ParticleSystem> particleSystems)
		{
			foreach (ParticleSystem ps in particleSystems)
			{
				RegisterParticleSystem(ps);
			}
		}

		private void UpdateSelfSoundsForPause()
		{
			// Does nothing if the Fabric event manager is absent; self sounds are posted against
			// this game object.
			if (Fabric.EventManager.Instance != null)
			{
				Fabric.EventAction action = Running ? Fabric.EventAction.UnpauseSound : Fabric.EventAction.PauseSound;
				foreach (string sound in selfSounds)
				{
					Fabric.EventManager.Instance.PostEvent(sound, action, gameObject);
				}
			}
		}
		private void UpdateGlobalSoundsForPause()
		{
			if (Fabric.EventManager.Instance != null)
			{
				Fabric.EventAction action = Running ? Fabric.EventAction.UnpauseSound : Fabric.EventAction.PauseSound;
				foreach (string sound in globalSounds)
				{
					// Global sounds are posted without a game object.
					Fabric.EventManager.Instance.PostEvent(sound, action);
				}
			}
		}
		private void UpdateParticlesForPause()
		{
			// Resuming plays only paused systems, and pausing affects only playing ones, so
			// stopped systems stay stopped; the true argument also covers child systems.
			if (Running)
			{
				foreach (ParticleSystem ps in particleSystems)
				{
					if (ps.isPaused)
					{
						ps.Play(true);
					}
				}
			}
			else
			{
				foreach (ParticleSystem ps in particleSystems)
				{
					if (ps.isPlaying)
					{
						ps.Pause(true);
					}
				}
			}
		}
	}
}
