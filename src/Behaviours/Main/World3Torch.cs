/*
 * A torch that acts as a one-shot level trigger. At start its size and light fades are at their
 * minimum and its size variation is reset. When triggered, it pauses the variation, fades in its
 * size and light, plays the activation sound, and returns the level's torch cutscene as the
 * coroutine to run. When the size fade finishes, the variation restarts and the aura sound plays.
 */
using System.Collections.Generic;
using UnityEngine;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Layouts.Levels;

namespace Priravia.Behaviours.Main {
	public class World3Torch : SpecialLevelTrigger {
		private SizeUniformFade sizeFade;

		private SizeVariation sizeVar;

		private LightIntensityFade lightFade;

		protected override sealed void Do2_Awake() {
			Transform outside = this.GetChildWithTag("LightChild");

			sizeFade = outside.GetComponent<SizeUniformFade>();
			sizeVar = outside.GetComponent<SizeVariation>();

			// The light sits on a "LightChild"-tagged child of the outer "LightChild" child.
			Transform inside = outside.GetChildWithTag("LightChild");
			lightFade = inside.GetComponent<LightIntensityFade>();

			sizeFade.FadeInComplete += OnSizeFadeInComplete;
		}

		public override sealed void Do1_Start() {
			sizeFade.SetCurrentValueToMin();
			sizeVar.ResetVariation(true, false);
			lightFade.SetCurrentValueToMin();
		}

		protected override sealed IEnumerator<object> TriggerCutscene() {
			// Pauses the variation so it does not work against the size fade-in.
			sizeVar.Active = false;
			sizeFade.FadeIn();
			lightFade.FadeIn();
			Fabric.EventManager.Instance.PostEvent("Sfx/World3Torch/Activate", gameObject);
			// This cast requires the current layout to be a LevelWithTorch.
			return ((LevelWithTorch)Singleton<GameEngine>.Instance.CurrentLayout).TorchCutscene();
		}

		private void OnSizeFadeInComplete() {
			sizeVar.ResetVariationAndActivate(true, true);
			Fabric.EventManager.Instance.PostEvent("Sfx/World3Torch/Aura", gameObject);
		}
	}
}
