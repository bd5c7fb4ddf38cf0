/*
 * Wraps one Light and its LightIntensityFade so the light fades between zero and the intensity it
 * had at construction. The Light component is switched on before a fade-in and switched off when a
 * fade-out completes.
 */
using Priravia.Behaviours.Fading;
using UnityEngine;

namespace Priravia.Behaviours.Simple
{
	public class AmbientLightFader
	{
		private readonly Light light;
		private readonly LightIntensityFade lightFade;

		public bool InvertEnemiesColor { get; private set; }

		public AmbientLightFader(GameObject gameObject, bool invertEnemiesColor)
		{
			InvertEnemiesColor = invertEnemiesColor;
			light = gameObject.GetComponent<Light>();
			lightFade = gameObject.GetComponent<LightIntensityFade>();
			lightFade.MinValue = 0;
			lightFade.MaxValue = light.intensity;
			lightFade.FadeOutComplete += OnLightFadeOutComplete;

			if (!light.enabled)
			{
				// A light that is off at construction starts at zero, so a later FadeIn begins
				// from the minimum.
				lightFade.SetCurrentValueToMin();
			}
		}

		public void FadeIn(float FadeInTime)
		{
			light.enabled = true;
			lightFade.FadeIn(FadeInTime);
		}

		public void FadeOut(float fadeOutTime)
		{
			// A light that is already off is left as it is.
			if (light.enabled) { lightFade.FadeOut(fadeOutTime); }
		}

		private void OnLightFadeOutComplete()
		{
			light.enabled = false;
		}
	}
}
