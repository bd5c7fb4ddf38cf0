/*
 * Cross-fades the scene between two ambient lights, a normal one and a shadow one, and fades the
 * MaterialFloatSettingFade on the same object along with them. Awake wraps each named child light
 * in an AmbientLightFader. After that, FadeToNormal or FadeToShadow fades the chosen light in and
 * every other registered light out.
 */
using Priravia.Behaviours.Fading;
using Priravia.Engine.Tools;
using UnityEngine;
using System.Collections.Generic;

namespace Priravia.Behaviours.Simple
{
	public class AmbientLight : SingletonBehaviour<AmbientLight>
	{
		public const string AMBIENT_NORMAL_LIGHT = "AmbientNormalLight";
		public const string AMBIENT_SHADOW_LIGHT = "AmbientShadowLight";

		private readonly Dictionary<string, AmbientLightFader> lights = new Dictionary<string, AmbientLightFader>();
		private MaterialFloatSettingFade enemiesFade;

		protected sealed override void Do1_Awake()
		{
			enemiesFade = GetComponent<MaterialFloatSettingFade>();
			// Starts at the minimum, which is the state FadeToLight picks for a light registered
			// with invertEnemiesColor false, such as the normal light.
			enemiesFade.SetCurrentValueToMin();
			RegisterLight(AMBIENT_NORMAL_LIGHT, false);
			RegisterLight(AMBIENT_SHADOW_LIGHT, true);
		}

		private void RegisterLight(string name, bool invertEnemiesColor)
		{
			// The key doubles as the child's name, and registering the same name twice makes
			// Dictionary.Add throw.
			lights.Add(name, new AmbientLightFader(this.GetChildWithName(name).gameObject, invertEnemiesColor));
		}

		/// <summary>
		/// An unknown name fades every light out and leaves enemiesFade unchanged.
		/// </summary>
		private void FadeToLight(string name, float duration)
		{
			foreach (KeyValuePair<string, AmbientLightFader> obj in lights)
			{
				if (obj.Key == name)
				{
					obj.Value.FadeIn(duration);

					if (obj.Value.InvertEnemiesColor)
					{
						enemiesFade.FadeIn(duration);
					}
					else
					{
						enemiesFade.FadeOut(duration);
					}
				}
				else
				{
					obj.Value.FadeOut(duration);
				}
			}
		}

		public void FadeToNormal(float duration = 1f)
		{
			FadeToLight(AMBIENT_NORMAL_LIGHT, duration);
		}

		public void FadeToShadow(float duration = 1f)
		{
			FadeToLight(AMBIENT_SHADOW_LIGHT, duration);
		}

	}
}
