/*
 * Keeps a co-op controls screen in step with the options by refreshing the displayed bindings and
 * devices whenever the invert setting or the CoopControls option changes. It subscribes in Awake,
 * refreshes once in Start, and on destroy unsubscribes and saves the options if needed.
 */
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Options;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using Priravia.UI;
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
	public class CoopControlsSelectionManager : SingletonBehaviour<CoopControlsSelectionManager>
	{
		[SerializeField] private PlacedUpdatableText koraText;
		[SerializeField] private PlacedUpdatableText loraText;
		[SerializeField] private AnimatedUiImage koraDevice;
		[SerializeField] private AnimatedUiImage loraDevice;
		[SerializeField] private AnimatedUiImage mobileControls;

		protected override void Do1_Awake()
		{
			OptionsData.Settings.InvertCoopControls.ValueChanged += OnSettingsChanged;
			// A static event would keep calling this destroyed object, so Do1_OnDestroy must
			// remove the handler.
			Option<CoopControls>.ValueChanged += OnSettingsChanged;
		}

		protected void Start()
		{
			OnSettingsChanged();
		}

		protected override void Do1_OnDestroy()
		{
			OptionsData.Settings.InvertCoopControls.ValueChanged -= OnSettingsChanged;
			Option<CoopControls>.ValueChanged -= OnSettingsChanged;

			OptionsData.Instance.SaveIfNeeded();
		}

		private void OnSettingsChanged()
		{
			// With shortcuts enabled, player 0 fills the kora fields and player 1 the lora fields.
			// Otherwise only the mobile image changes, and its animation name gives the order of
			// the two players.
			if (OptionsData.Settings.ShortcutsEnabled)
			{
				koraText.SetText(Option<CoopControls>.CurrentValue.GetPlayerBindings(0));
				loraText.SetText(Option<CoopControls>.CurrentValue.GetPlayerBindings(1));
				koraDevice.CurrentAnimation.Value = Option<CoopControls>.CurrentValue.GetPlayerDevice(0);
				loraDevice.CurrentAnimation.Value = Option<CoopControls>.CurrentValue.GetPlayerDevice(1);
			}
			else
			{
				mobileControls.CurrentAnimation.Value = OptionsData.Settings.InvertCoopControls ? "LoraKora" : "KoraLora";
			}
		}
	}
}
