/*
 * Varies a UI Image's opacity through the Image opacity helpers. The Image is cached in Do2_Awake,
 * so CurrentValue cannot be used before that runs.
 */
using Priravia.Engine.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Priravia.Behaviours.Variation {
	/// <summary>
	/// A variation of an Image's opacity.
	/// </summary>
	[RequireComponent(typeof(Image))]
	[DisallowMultipleComponent]
	public class UiImageOpacityVar : AbstractVariation {
		
		private Image image;

		override protected float CurrentValue {
			get {
				return image.GetOpacity();
			}
			set {
				image.SetOpacity(value);
			}
		}

		protected sealed override void Do2_Awake() {
			image = GetComponent<Image>();
		}
	}
}
