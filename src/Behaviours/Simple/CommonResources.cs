/*
 * Holds shared materials, colours, the master audio mixer and two jump tuning values set in the
 * inspector. Each one is exposed through a static property that reads from the singleton Instance.
 * These properties work only after a CommonResources object in the loaded scene has run Awake.
 * Before that, or after it is destroyed, Instance is null and reading any of them throws.
 */
using Priravia.Behaviours.Simple;
using UnityEngine;
using UnityEngine.Audio;

namespace Priravia.Behaviours.Simple
{
	public class CommonResources : SingletonBehaviour<CommonResources>
	{
		[SerializeField] private Material defaultSpriteMaterial;
		[SerializeField] private Material lightEffectMaterial;
		[SerializeField] private Material loraRemnantImageMaterial;
		[SerializeField] private Color loraDeathParticlesColor;
		[SerializeField] private Color loraLightColor;
		[SerializeField] private Color loraHaloColor;
		[SerializeField] private AudioMixer masterMixer;

		[SerializeField] private bool jumpAfterPlatform = true;
		/// <summary>
		/// The inspector limits this value to 0 to 1, and it defaults to 0.1.
		/// </summary>
		[SerializeField] [Range(0f, 1f)] private float jumpAfterPlatformMaxDelay = 0.1f;

		public static Material DefaultSpriteMaterial { get { return Instance.defaultSpriteMaterial; } }
		public static Material LightEffectMaterial { get { return Instance.lightEffectMaterial; } }
		public static Material LoraRemnantImageMaterial { get { return Instance.loraRemnantImageMaterial; } }
		public static Color LoraDeathParticlesColor { get { return Instance.loraDeathParticlesColor; } }
		public static Color LoraLightColor { get { return Instance.loraLightColor; } }
		public static Color LoraHaloColor { get { return Instance.loraHaloColor; } }
		public static AudioMixer MasterMixer { get { return Instance.masterMixer; } }

		public static bool JumpAfterPlatform { get { return Instance.jumpAfterPlatform; } }
		public static float JumpAfterPlatformMaxDelay { get { return Instance.jumpAfterPlatformMaxDelay; } }

	}
}
