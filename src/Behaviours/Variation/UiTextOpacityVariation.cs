/*
 * Varies a UI Text's opacity through the Text opacity helpers. The Text is cached in Do2_Awake, so
 * CurrentValue cannot be used before that runs.
 */
using Priravia.Engine.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Priravia.Behaviours.Variation {
	/// <summary>
	/// A variation of an Text's opacity.
	/// </summary>
	[RequireComponent(typeof(Text))]
	[DisallowMultipleComponent]
	public class UiTextOpacityVariation : AbstractVariation {
		
		private Text text;

		override protected float CurrentValue {
			get {
				return text.GetOpacity();
			}
			set {
				text.SetOpacity(value);
			}
		}

		protected sealed override void Do2_Awake() {
			text = GetComponent<Text>();
		}
	}
}
