/*
 * Unity component that forwards its lifecycle callbacks to a core chosen by its type field, and
 * that core runs every BehaviourModule on the same game object. The core also decides which clock
 * and timer kind the modules use, so pause and cutscene handling is set per object.
 */
using UnityEngine;
using Priravia.Engine.Tools;
using Priravia.Timers;

namespace Priravia.Behaviours
{
	[DisallowMultipleComponent]
	public class BehaviourManager : MonoBehaviour
	{
		public BehaviourManagerType type;
		private BehaviourManagerCore core = null;

		public bool Running
		{
			get { return core.Running; }
		}

		protected void Awake()
		{
			BehaviourModule[] modules = GetComponents<BehaviourModule>();
			switch (type)
			{
				// An unknown type falls back to the classic core.
				default:
				case BehaviourManagerType.Classic:
					core = new BehaviourManagerCore(modules);
					break;
				case BehaviourManagerType.AffectedByPause:
					core = new BehaviourManagerCorePause(modules);
					break;
				case BehaviourManagerType.AffectedByPauseAndCutscene:
					core = new BehaviourManagerCoreCutscenePause(modules);
					break;
			}
			core.Awake();
		}
		protected void OnEnable()
		{
			core.OnEnable();
		}
		protected void Start()
		{
			core.Start();
		}
		protected void OnDisable()
		{
			core.OnDisable();
		}
		protected void OnDestroy()
		{
			// Skipped while the game engine is quitting, so cores do not unsubscribe from it at
			// that point.
			if (!Singleton<Engine.Core.GameEngine>.Quitting)
			{
				core.OnDestroy();
			}
		}
		protected void FixedUpdate()
		{
			core.FixedUpdate();
		}
		protected void Update()
		{
			core.Update();
		}

		public float GetCurrentTime()
		{
			return core.GetCurrentTime();
		}
		public Timer CreateTimer(float duration)
		{
			return core.CreateTimer(duration);
		}

		public void RegisterNewModule(BehaviourModule module)
		{
			// Modules from other objects are refused, because the core only drives this object's
			// modules.
			if (module.gameObject != gameObject)
			{
				Debug.LogError("Can't register a BehaviourModule from an other gameObject.");
				return;
			}
			core.RegisterNewModule(module);
		}
	}
}
