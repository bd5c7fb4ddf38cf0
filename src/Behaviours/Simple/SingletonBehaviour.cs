/*
 * Base for components with one global Instance, which Awake sets to the last object awakened and
 * OnDestroy clears.
 */
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
	[DisallowMultipleComponent]
	public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
	{
		public static T Instance { get; private set; }
		public static bool Destroyed { get { return Instance == null; } }
		public static GameObject GameObject { get { return Instance.gameObject; } }

		protected void Awake()
		{
			Instance = (T)this;
			Do1_Awake();
		}

		protected virtual void Do1_Awake() { }

		protected void OnDestroy()
		{
			// Cleared by whichever instance is destroyed, even one that is not the current
			// Instance.
			Instance = null;
			Do1_OnDestroy();
		}

		protected virtual void Do1_OnDestroy() { }

		public void SetInstance()
		{
			Instance = (T)this;
		}
	}
}
