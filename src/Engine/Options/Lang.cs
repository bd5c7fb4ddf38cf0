/*
 * Language option whose indices are Unity SystemLanguage values and whose names pick a JSON
 * resource under Lang/. Becoming the current value loads that file into a shared key-to-text
 * dictionary, which GetString reads. En is constructed first, so it becomes the default during
 * static initialization and its file loads at once.
 */
using Priravia.Behaviours.Simple;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Priravia.Engine.Options
{
	public sealed class Lang : Option<Lang>
	{
		public string FullName { get; private set; }

		public static readonly Lang En = new Lang(SystemLanguage.English, "En", "English");
		public static readonly Lang Fr = new Lang(SystemLanguage.French, "Fr", "Français");
		public static readonly Lang Es = new Lang(SystemLanguage.Spanish, "Es", "Español");
		public static readonly Lang De = new Lang(SystemLanguage.German, "De", "Deutsch");
		public static readonly Lang Ru = new Lang(SystemLanguage.Russian, "Ru", "Pусский");
		public static readonly Lang Zh = new Lang(SystemLanguage.Chinese, "Zh", "中国語");

		private const string LANG_DIR = "Lang/";

		private static Dictionary<string, string> values;

		private Lang(SystemLanguage language, string name, string fullName) : base((int)language, name)
		{
			FullName = fullName;
		}

		public static Lang Get(SystemLanguage language)
		{
			// An unsupported language falls back to En, the first constructed entry.
			return Get((int)language);
		}

		protected override void OnBecomeCurrentValue()
		{
			base.OnBecomeCurrentValue();
			UpdateLangFromResources();
		}

		private static void UpdateLangFromResources()
		{
			TextAsset asset = Resources.Load<TextAsset>(LANG_DIR + CurrentValue.Name);
			values = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
			Resources.UnloadAsset(asset);
		}

		public static string GetString(string key)
		{
			// An unknown key logs a warning and yields MISSING[key], so the gap shows on screen
			// instead of throwing.
			if (values.ContainsKey(key))
				return values[key];

			Debug.LogWarning("Missing " + CurrentValue.Name + " translation for " + key);
			return "MISSING[" + key + "]";
		}
	}
}
