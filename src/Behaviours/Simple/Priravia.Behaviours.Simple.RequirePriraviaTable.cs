using UnityEngine;

namespace Priravia.Behaviours.Simple {
	using Priravia.Engine.Core;

	/// <summary>
	/// Active only according to the engine's PriraviaTable flag, read once in Awake.
	/// </summary>
	public class RequirePriraviaTable : RequireBoolean {
		protected override bool Option {
			get {
				return GameEngine.Instance.PriraviaTable;
			}
		}
	}

}
