/*
 * Holds the module lists a BehaviourManager drives, plus three cores that differ in how pausing
 * works. The base core always runs and uses normal time. The pause core stops fixed and regular
 * updates while the game is paused and uses pause time. The cutscene core also stops during
 * in-game cutscenes and uses cutscene time. Pause cores subscribe to engine events in Awake and
 * recompute Running, which pushes each change to every module's UpdateRunning.
 */
using System;
using Priravia.Timers;

namespace Priravia.Behaviours
{
	public class BehaviourManagerCore
	{
		/// <summary>
		/// All modules in callback order. The two lists below are subsets holding only modules that
		/// override the matching update hook, so other modules cost nothing per frame.
		/// </summary>
		private readonly System.Collections.Generic.List<BehaviourModule> modules = new System.Collections.Generic.List<BehaviourModule>();
		private readonly System.Collections.Generic.List<BehaviourModule> modulesWithFixedUpdate = new System.Collections.Generic.List<BehaviourModule>();
		private readonly System.Collections.Generic.List<BehaviourModule> modulesWithUpdate = new System.Collections.Generic.List<BehaviourModule>();

		private bool running = true;

		/// <summary>
		/// In pause cores this calls the override, which reads engine state. If Running changes,
		/// OnRunningUpdate loops over a still-empty list, so modules are not notified here; each
		/// reads Manager.Running itself in ModuleAwake.
		/// </summary>
		public BehaviourManagerCore(BehaviourModule[] modules)
		{
			UpdateRunning();

			foreach (BehaviourModule module in modules)
			{
				AddModule(this.modules, module);

				if (module.HasFixedUpdate())
				{
					AddModule(modulesWithFixedUpdate, module);
				}
				if (module.HasUpdate())
				{
					AddModule(modulesWithUpdate, module);
				}
			}

			// Example: components A, M1, B, M2, where M1 and M2 are main modules, build M2, M1, A,
			// B, which reverses to B, A, M1, M2. Regular modules run first in reverse component
			// order, and main modules run last in component order.
			this.modules.Reverse();
			modulesWithFixedUpdate.Reverse();
			modulesWithUpdate.Reverse();
		}

		private static void AddModule(System.Collections.Generic.List<BehaviourModule> list, BehaviourModule module)
		{
			if (module is MainBehaviourModule)
			{
				list.Insert(0, module);
			}
			else
			{
				list.Add(module);
			}
		}

		/// <summary>
		/// The setter notifies modules only when the value actually changes.
		/// </summary>
		public virtual bool Running
		{
			get { return running; }
			protected set
			{
				if (running != value)
				{
					running = value;
					OnRunningUpdate();
				}
			}
		}

		#region Callbacks

		public virtual void Awake()
		{
			foreach (BehaviourModule module in modules)
			{
				module.ModuleAwake();
			}
		}
		public virtual void OnEnable()
		{
			foreach (BehaviourModule module in modules)
			{
				module.Do1_OnEnable();
			}
		}
		public virtual void Start()
		{
			foreach (BehaviourModule module in modules)
			{
				module.Do1_Start();
			}
		}
		public virtual void OnDisable()
		{
			foreach (BehaviourModule module in modules)
			{
				module.Do1_OnDisable();
			}
		}
		public virtual void OnDestroy()
		{
			// Nothing by default.
		}

		protected virtual void UpdateRunning()
		{
			// Nothing by default.
		}
		protected void OnRunningUpdate()
		{
			foreach (BehaviourModule module in modules)
			{
				module.UpdateRunning();
			}
		}

		public virtual void FixedUpdate()
		{
			foreach (BehaviourModule module in modulesWithFixedUpdate)
			{
				// Inactive modules are skipped each frame but keep their place in the list.
				if (module.Active)
				{
					module.Do1_FixedUpdate();
				}
			}
		}
		public virtual void Update()
		{
			foreach (BehaviourModule module in modulesWithUpdate)
			{
				if (module.Active)
				{
					module.Do1_Update();
				}
			}
		}

		#endregion

		public virtual float GetCurrentTime()
		{
			return Engine.Tools.Singleton<Engine.Core.GameEngine>.Instance.NormaTime;
		}
		public virtual Timer CreateTimer(float duration)
		{
			return new NormalTimer(duration);
		}

		/// <summary>
		/// Main modules and duplicates are refused. A new module goes to the front of each list, so
		/// it runs before all others. It is awakened and started at once, but Do1_OnEnable is not
		/// called for it.
		/// </summary>
		public void RegisterNewModule(BehaviourModule module)
		{
			if (module is MainBehaviourModule)
			{
				UnityEngine.Debug.LogError("MainBehaviourModules can't be registered after initialization.");
				return;
			}
			if (modules.Contains(module))
			{
				UnityEngine.Debug.LogError("This BehaviourModule is already registerd.");
				return;
			}

			modules.Insert(0, module);
			if (module.HasFixedUpdate())
			{
				modulesWithFixedUpdate.Insert(0, module);
			}
			if (module.HasUpdate())
			{
				modulesWithUpdate.Insert(0, module);
			}

			module.ModuleAwake();
			module.Do1_Start();
		}
	}

	/// <summary>
	/// Stops for both pause and in-game cutscenes. Because UpdateRunning is virtual, the
	/// PauseChanged handler added by the base Awake also calls this override, so either event
	/// rechecks PauseOrCutscene.
	/// </summary>
	public class BehaviourManagerCoreCutscenePause : BehaviourManagerCorePause
	{
		public BehaviourManagerCoreCutscenePause(BehaviourModule[] modules) : base(modules)
		{
		}

		#region Callbacks

		public override void Awake()
		{
			base.Awake();
			Engine.Tools.Singleton<Engine.Core.GameEngine>.Instance.InGameCutsceneChanged += UpdateRunning;
		}
		public override void OnDestroy()
		{
			base.OnDestroy();
			Engine.Tools.Singleton<Engine.Core.GameEngine>.Instance.InGameCutsceneChanged -= UpdateRunning;
		}

		protected override void UpdateRunning()
		{
			Running = !Engine.Tools.Singleton<Engine.Core.GameEngine>.Instance.PauseOrCutscene;
		}

		#endregion

		public override float GetCurrentTime()
		{
			return Engine.Tools.Singleton<Engine.Core.GameEngine>.Instance.CutsceneTime;
		}
		public override Timer CreateTimer(float duration)
		{
			return new CutsceneTimer(duration);
		}
	}

	public class BehaviourManagerCorePause : BehaviourManagerCore
	{
		public BehaviourManagerCorePause(BehaviourModule[] modules) : base(modules)
		{
		}

		#region Callbacks

		public override void Awake()
		{
			base.Awake();
			Engine.Tools.Singleton<Engine.Core.GameEngine>.Instance.PauseChanged += UpdateRunning;
		}
		public override void OnDestroy()
		{
			base.OnDestroy();
			Engine.Tools.Singleton<Engine.Core.GameEngine>.Instance.PauseChanged -= UpdateRunning;
		}

		protected override void UpdateRunning()
		{
			Running = !Engine.Tools.Singleton<Engine.Core.GameEngine>.Instance.Pause;
		}

		/// <summary>
		/// While paused, no module gets FixedUpdate or Update, whatever its Active state.
		/// </summary>
		public override void FixedUpdate()
		{
			if (Running)
			{
				base.FixedUpdate();
			}
		}
		public override void Update()
		{
			if (Running)
			{
				base.Update();
			}
		}

		#endregion

		public override float GetCurrentTime()
		{
			return Engine.Tools.Singleton<Engine.Core.GameEngine>.Instance.PauseTime;
		}
		public override Timer CreateTimer(float duration)
		{
			return new PauseTimer(duration);
		}
	}
}
