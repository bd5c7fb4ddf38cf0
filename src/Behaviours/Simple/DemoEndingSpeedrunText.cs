/*
 * At Start, fills this object's UI Text with a localized format string, putting the speedrun's
 * total time into {0} and the first level's selection name into {1}.
 */
using Priravia.Engine.Options;
using Priravia.Engine.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Priravia.Behaviours.Simple
{
	public class DemoEndingSpeedrunText : MonoBehaviour
	{
		private const string TEXT_FORMAT = "DemoEnding.Text.Speedrun";

		protected void Start()
		{
			Text text = GetComponent<Text>();
			string format = Lang.GetString(TEXT_FORMAT);
			string time = SimpleManualSingleton<SpeedrunManager>.Instance.TimeSum.ToMinSecMil();
			// With no first level the ?. gives null, and string.Format writes an empty string for
			// {1}.
			string firstLevel = SimpleManualSingleton<SpeedrunManager>.Instance.FirstLevel ?.LevelSelectionName;

			text.text = string.Format(format, time, firstLevel);
		}
	}
}
