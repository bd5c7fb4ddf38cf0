using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Variation {
	/// <summary>
	/// A variation of an object's horizontal scale.
	/// </summary>
	[DisallowMultipleComponent]
	public class WidthVariation : AbstractVariation {
	   
		override protected float CurrentValue {
			get {
				return transform.localScale.x;
			}
			set {
				// Only the write is clamped to MIN_SCALE.
				transform.localScale = new Vector3(Mathf.Max(MIN_SCALE, value), transform.localScale.y, transform.localScale.z);
			}
		}

	}
}
