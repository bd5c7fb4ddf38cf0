/*
 * Holds the player's settings. Volumes and boolean toggles are kept as objects. Language, menu and
 * coop-control indices, key bindings, run-in-background, fullscreen and quality are properties
 * that read and write live engine state directly: Option<T>, ControlManager, and Unity's
 * Application, Screen and QualitySettings. Because of this, building or deserializing a container
 * applies its settings at once. Defaults for shortcuts, lighting and mute depend on whether the
 * engine runs on mobile.
 */
using System;
using System.Runtime.Serialization;
using Priravia.Engine.Core;
using Priravia.Engine.Control;
using Priravia.Engine.Options;
using Priravia.Engine.Tools;
using Priravia.Engine.Volume;
using UnityEngine;

namespace Priravia.Engine.Save
{
	[Serializable]
	public class OptionsContainer : SaveDataContainer
	{
		/// <summary>
		/// Fresh defaults. Setting LangIndex here applies the system language at once and, for
		/// French, switches the keyboard to AZERTY keys. The menu index, coop index and binding
		/// strings keep whatever the live state holds.
		/// </summary>
		public OptionsContainer()
		{
			MasterVolume = new MasterVolume();
			MusicVolume = new MusicVolume();
			AmbianceVolume = new AmbianceVolume();
			SfxVolume = new SfxVolume();
			InvertCoopControls = new BooleanOption(false);
			ShortcutsEnabled = new BooleanOption(GetDefaultShortcutsEnabled());
			AdvancedLighting = new BooleanOption(GetDefaultAdvancedLighting());
			SpeedrunTimer = new BooleanOption(false);
			DiscreetJumps = new BooleanOption(false);
			MuteInBackground = new BooleanOption(GetDefaultMuteInBackground());
			LangIndex = GetDefaultLang();
			RunInBackground = true;
		}
		/// <summary>
		/// Deserialization constructor. Every key is read through a fallback helper, so saves
		/// written before a setting existed still load. Assigning the index and binding properties
		/// pushes the loaded values straight into Option&lt;T&gt;, ControlManager and Application.
		/// </summary>
		protected OptionsContainer(SerializationInfo info, StreamingContext context)
		{
			MasterVolume = info.TryGetValueOrNew<MasterVolume>("MasterVolume");
			MusicVolume = info.TryGetValueOrNew<MusicVolume>("MusicVolume");
			AmbianceVolume = info.TryGetValueOrNew<AmbianceVolume>("AmbianceVolume");
			SfxVolume = info.TryGetValueOrNew<SfxVolume>("SfxVolume");
			InvertCoopControls = new BooleanOption(info.TryGetValueOrNew<bool>("InvertCoopControls"));
			ShortcutsEnabled = new BooleanOption(info.TryGetValueOrDefault("ShortcutsEnabled", GetDefaultShortcutsEnabled));
			AdvancedLighting = new BooleanOption(info.TryGetValueOrDefault("AdvancedLighting", GetDefaultAdvancedLighting));
			SpeedrunTimer = new BooleanOption(info.TryGetValueOrNew<bool>("SpeedrunTimer"));
			DiscreetJumps = new BooleanOption(info.TryGetValueOrNew<bool>("DiscreetJumps"));
			MuteInBackground = new BooleanOption(info.TryGetValueOrDefault("MuteInBackground", GetDefaultMuteInBackground));
			LangIndex = info.TryGetValueOrDefault("LangIndex", GetDefaultLang);
			LevelMenuIndex = info.TryGetValueOrNew<int>("LevelMenuIndex");
			CoopControlsIndex = info.TryGetValueOrNew<int>("CoopControlsIndex");
			KeyboardControls = info.TryGetValueOrDefault<string>("KeyboardControls");
			ControllerControls = info.TryGetValueOrDefault<string>("ControllerControls");
			RunInBackground = info.TryGetValueOrDefault("RunInBackground", true);
		}

		public MasterVolume MasterVolume { get; private set; }
		public MusicVolume MusicVolume { get; private set; }
		public AmbianceVolume AmbianceVolume { get; private set; }
		public SfxVolume SfxVolume { get; private set; }
		/// <summary>
		/// This is the only option with a public setter. Replacing the object leaves any handlers
		/// still subscribed to the old instance's ValueChanged.
		/// </summary>
		public BooleanOption InvertCoopControls { get; set; }
		public BooleanOption AdvancedLighting { get; private set; }
		public BooleanOption ShortcutsEnabled { get; private set; }
		public BooleanOption SpeedrunTimer { get; private set; }
		public BooleanOption DiscreetJumps { get; private set; }
		public BooleanOption MuteInBackground { get; private set; }

		/// <summary>
		/// Nothing is stored locally: the getter reads Option&lt;Lang&gt;'s current index and the
		/// setter applies it, so the saved value is whatever is active at save time.
		/// </summary>
		private int LangIndex
		{
			get { return Option<Lang>.CurrentValue.Index; }
			set { Option<Lang>.Set(value); }
		}
		private int LevelMenuIndex
		{
			get { return Option<LevelMenu>.CurrentValue.Index; }
			set { Option<LevelMenu>.Set(value); }
		}
		private int CoopControlsIndex
		{
			get { return Option<CoopControls>.CurrentValue.Index; }
			set { Option<CoopControls>.Set(value); }
		}
		/// <summary>
		/// Bindings travel as a string from KeyboardActions.Save and come back through Load. A null
		/// value is ignored, so the current bindings stay in place.
		/// </summary>
		private string KeyboardControls
		{
			get { return SimpleManualSingleton<ControlManager>.Instance.KeyboardActions.Save(); }
			set { if(value != null) { SimpleManualSingleton<ControlManager>.Instance.KeyboardActions.Load(value); } }
		}
		private string ControllerControls
		{
			get { return SimpleManualSingleton<ControlManager>.Instance.ControllersActions.Save(); }
			// After loading, controller bindings also need UpdateControllerBindings.
			set { if(value != null) { SimpleManualSingleton<ControlManager>.Instance.ControllersActions.Load(value); SimpleManualSingleton<ControlManager>.Instance.UpdateControllerBindings(); } }
		}
		public bool RunInBackground
		{
			get { return Application.runInBackground; }
			set { if(Application.runInBackground != value) { Application.runInBackground = value; } }
		}

		/// <summary>
		/// Backed by Screen.fullScreen and not written by GetObjectData. FullScreenToggled fires
		/// only when the value really changes.
		/// </summary>
		public bool FullScreen
		{
			get { return Screen.fullScreen; }
			set
			{
				if(Screen.fullScreen != value) {
					Screen.fullScreen = value;
					OnFullScreenToggled();
				}
			}
		}
		public event GameEngineAction FullScreenToggled;
		private void OnFullScreenToggled()
		{
			if(FullScreenToggled != null) { FullScreenToggled(); }
		}

		private int QualityLevelIndex
		{
			get { return QualitySettings.GetQualityLevel(); }
			// An index past the end is clamped to the last quality level: with 6 names, 9 becomes
			// 5. Negative values are not clamped.
			set { QualitySettings.SetQualityLevel(value >= QualitySettings.names.Length ? QualitySettings.names.Length - 1 : value); }
		}

		/// <summary>
		/// Boolean options are written as plain bools, matching the bool reads in the constructor.
		/// The index and binding properties are sampled from live state at this moment.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.SetValue("MasterVolume", MasterVolume);
			info.SetValue("MusicVolume", MusicVolume);
			info.SetValue("AmbianceVolume", AmbianceVolume);
			info.SetValue("SfxVolume", SfxVolume);
			info.SetValue("InvertCoopControls", InvertCoopControls.Value);
			info.SetValue("ShortcutsEnabled", ShortcutsEnabled.Value);
			info.SetValue("AdvancedLighting", AdvancedLighting.Value);
			info.SetValue("SpeedrunTimer", SpeedrunTimer.Value);
			info.SetValue("DiscreetJumps", DiscreetJumps.Value);
			info.SetValue("MuteInBackground", MuteInBackground.Value);
			info.SetValue("LangIndex", LangIndex);
			info.SetValue("LevelMenuIndex", LevelMenuIndex);
			info.SetValue("CoopControlsIndex", CoopControlsIndex);
			info.SetValue("KeyboardControls", KeyboardControls);
			info.SetValue("ControllerControls", ControllerControls);
			info.SetValue("RunInBackground", RunInBackground);
		}

		public void ToggleFullScreen()
		{
			FullScreen = !FullScreen;
		}

		/// <summary>
		/// Maps the system language to a Lang. For French it also sets AZERTY keys, so each call
		/// can change the keyboard bindings.
		/// </summary>
		private int GetDefaultLang()
		{
			Lang lang = Lang.Get(Application.systemLanguage);
			if(lang == Lang.Fr) {
				SimpleManualSingleton<ControlManager>.Instance.KeyboardActions.SetAzertyKeys();
			}
			return lang.Index;
		}
		/// <summary>
		/// Shortcuts and advanced lighting default to on everywhere except mobile.
		/// Mute-in-background defaults to on only on mobile.
		/// </summary>
		private bool GetDefaultShortcutsEnabled()
		{
			return !Singleton<GameEngine>.Instance.IsOnMobile;
		}
		private bool GetDefaultAdvancedLighting()
		{
			return !Singleton<GameEngine>.Instance.IsOnMobile;
		}
		private bool GetDefaultMuteInBackground()
		{
			return Singleton<GameEngine>.Instance.IsOnMobile;
		}
	}
}
