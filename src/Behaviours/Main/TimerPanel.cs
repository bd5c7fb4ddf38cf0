/*
 * Shows the current level's timer and the speedrun total in two texts, refreshed every update. The
 * level timer stops changing once the level state reaches LevelComplete. The speedrun text keeps
 * updating and gets a "(!) " prefix when the speedrun manager reports that NormalStart is false.
 * The panel starts fully faded out, and other code calls FadeIn and FadeOut to show or hide it.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Priravia.Behaviours.Fading;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.UI;

namespace Priravia.Behaviours.Main {
	public class TimerPanel : MainBehaviourModule {
		private Level level;

		private PlacedUpdatableText timerText;

		private PlacedUpdatableText speedRunText;

		private CanvasGroupFade fade;

		protected override bool StartsActive() {
			return true;
		}

		protected override void Do1_Awake() {
			// This cast requires the current layout to be a Level.
			level = (Level)Singleton<GameEngine>.Instance.CurrentLayout;
			timerText = this.GetChildWithName("TimerText").GetComponent<PlacedUpdatableText>();
			speedRunText = this.GetChildWithName("SpeedrunText").GetComponent<PlacedUpdatableText>();
			fade = GetComponent<CanvasGroupFade>();

			fade.SetCurrentValueToMin();
		}

		public override sealed void Do1_Update() {
			// Relies on the LevelState order: every state declared before LevelComplete counts as
			// still running.
			if (level.LevelState < LevelState.LevelComplete) {
				timerText.SetText(level.LevelTimer.TimeSinceStarted.ToMinSecMil());
			}
			speedRunText.SetText((SimpleManualSingleton<SpeedrunManager>.Instance.NormalStart ? string.Empty : "(!) ")
				+ SimpleManualSingleton<SpeedrunManager>.Instance.TotalTime.ToMinSecMil());
		}

		public void FadeIn() {
			fade.FadeIn();
		}

		public void FadeOut() {
			fade.FadeOut();
		}
	}
}
