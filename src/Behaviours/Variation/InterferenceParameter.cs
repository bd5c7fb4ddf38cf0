/*
 * Serialized settings for one interference target: which variation type, which of its parameters,
 * and the start value. var and normalValue are not serialized; VariationInterference fills them in
 * its Do1_Awake.
 */
using System;
using UnityEngine;

namespace Priravia.Behaviours.Variation {
	/// <summary>
	/// An interference to a variation. Determines what variation will be affected, and how.
	/// </summary>
	[Serializable]
	public class InterferenceParameter {
		[Tooltip("The type of variation. Waring: be sure that this variation is attached to the object.")]
		public VariationType type;

		[Tooltip("The parameter of the variation which will be affected.")]
		public VariationParameterType param;

		[NonSerialized]
		public AbstractVariation var;
		[NonSerialized]
		public float normalValue;

		/// <summary>
		/// After that lookup this also includes the variation's random amount, e.g. 2 plus a random
		/// amount of 0.5 gives 2.5.
		/// </summary>
		[Tooltip("The value the parameter will take at the start of the interference. The value will then progressively (depending on the number of steps) return to normal. This value will be adjusted to take randomness into account.")]
		public float value = 1;

		/// <summary>
		/// Negative start values are clamped to 0 when edited.
		/// </summary>
		private void OnValidate() {
			value = Mathf.Max(0, value);
		}
	}
}
