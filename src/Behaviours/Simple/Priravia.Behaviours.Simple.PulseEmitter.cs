/*
 * Plays a pulse when a collider tagged PlayerCollider enters the trigger, or when EmitPulse is
 * called directly. The pulse child is shown and both its opacity and size fades restart from their
 * minimum. At the same time the animated sprite's size variation is switched off and its size fade
 * blinks out. Completion events wired in Awake finish the sequence: the pulse child is hidden
 * again on its opacity FadeOutComplete, and the sprite's variation restarts on its size
 * FadeInComplete.
 */
namespace Priravia.Behaviours.Simple {
	using UnityEngine;
	using Priravia.Engine.Tools;
	using Priravia.Behaviours.Fading;
	using Priravia.Behaviours.Variation;

	public class PulseEmitter : MonoBehaviour {
		private SizeFade pulseSizeFade;
		private SpriteOpacityFade pulseOpacityFade;
		private SizeVariation spriteSizeVar;
		private SizeFade spriteSizeFade;

		protected void Awake() {
			Transform pulseChild = this.GetChildWithName("PulseSprite");
			this.pulseSizeFade = pulseChild.GetComponent<SizeFade>();
			this.pulseOpacityFade = pulseChild.GetComponent<SpriteOpacityFade>();
			this.pulseOpacityFade.FadeOutComplete += this.OnPulseFadeOutComplete;
			Transform spriteChild = this.GetChildWithTag("AnimatedSprite");
			this.spriteSizeVar = spriteChild.GetComponent<SizeVariation>();
			this.spriteSizeFade = spriteChild.GetComponent<SizeFade>();
			this.spriteSizeFade.FadeInComplete += this.OnSpriteFadeInComplete;
		}

		protected void OnTriggerEnter2D(Collider2D collider) {
			if (collider.CompareTag("PlayerCollider")) {
				this.EmitPulse();
			}
		}

		public void EmitPulse() {
			// The pulse child is deactivated after each pulse, so it must be reactivated before
			// its fades can run.
			this.pulseOpacityFade.gameObject.SetActive(true);
			// Resetting to the minimum restarts the pulse from the beginning, even if a previous
			// pulse is still playing.
			this.pulseOpacityFade.SetCurrentValueToMin();
			this.pulseOpacityFade.BlinkIn();
			this.pulseSizeFade.SetCurrentValueToMin();
			this.pulseSizeFade.FadeIn();
			// The variation stays off until OnSpriteFadeInComplete re-enables it.
			this.spriteSizeVar.Active = false;
			this.spriteSizeFade.BlinkOut();
		}

		private void OnPulseFadeOutComplete() {
			this.pulseOpacityFade.gameObject.SetActive(false);
		}

		private void OnSpriteFadeInComplete() {
			this.spriteSizeVar.ResetVariationAndActivate(true);
		}

	}

}
