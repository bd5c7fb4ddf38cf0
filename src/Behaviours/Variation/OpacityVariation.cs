/*
 * Varies a sprite's opacity through the SpriteRenderer opacity helpers. The renderer is cached in
 * Do2_Awake, so CurrentValue cannot be read or written before that runs.
 */
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Variation {
	/// <summary>
	/// A variation of a sprite's opacity.
	/// </summary>
	[RequireComponent(typeof(SpriteRenderer))]
	[DisallowMultipleComponent]
	public class OpacityVariation : AbstractVariation {
		
		private SpriteRenderer spriteRenderer;

		override protected float CurrentValue {
			get {
				return spriteRenderer.GetOpacity();
			}
			set {
				spriteRenderer.SetOpacity(value);
			}
		}

		protected sealed override void Do2_Awake() {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
	}
}
