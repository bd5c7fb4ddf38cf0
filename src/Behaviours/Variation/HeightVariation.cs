using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Variation {
	/// <summary>
	/// A variation of an object's vertical scale.
	/// </summary>
	[DisallowMultipleComponent]
	public class HeightVariation : AbstractVariation {
	   
		/// <summary>
		/// The setter clamps to MIN_SCALE so the object never collapses or flips; the getter
		/// returns the raw scale, which may already be below that bound.
		/// </summary>
		override protected float CurrentValue {
			get {
				return transform.localScale.y;
			}
			set {
				transform.localScale = new Vector3(transform.localScale.x, Mathf.Max(MIN_SCALE, value), transform.localScale.z);
			}
		}
				
	}
}
