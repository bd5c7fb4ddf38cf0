/*
 * Colored walls that are solid, on the Platforms layer, while activated. In Awake each wall spawns
 * a number of fireflies that grows with its area. When a lantern is lit, walls of the same color
 * deactivate: they move to the Default layer, fade out, and send their fireflies to the lantern.
 * Walls of other colors reactivate and call their fireflies back. Walls are kept in a static list
 * that FireflyLantern iterates.
 */
using UnityEngine;
using Fabric;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Variation;
using System.Collections.Generic;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.Main
{
	public class FireflyWall : MainBehaviourModule
	{
		private const float FIREFLY_COUNT_COEFF = 0.1536f;
		private const float FIREFLY_POS_RANDOM = 0.45f;

		private const string BLUE_FIREFLY_PREFAB = "Prefabs/InGame/Firefly_Blue";
		private const string RED_FIREFLY_PREFAB = "Prefabs/InGame/Firefly_Red";

		[SerializeField]
		private FireflyColor color;

		private OpacityVariation opacityVar;
		private SpriteOpacityFade fade;

		/// <summary>
		/// Starts true, so Do1_Start plays the wall sound, and the first lit lantern of the same
		/// color runs the deactivation branch.
		/// </summary>
		private bool activated = true;

		private readonly List<Firefly> fireflies = new List<Firefly>();

		private static readonly List<FireflyWall> instances = new List<FireflyWall>();

		public static readonly IList<FireflyWall> Walls = instances.AsReadOnly();

		// Engine attributes:

		public FireflyColor Color
		{
			get { return color; }
			private set { color = value; }
		}

		public bool Activated
		{
			get { return activated; }
			private set
			{
				if (activated != value)
				{
					activated = value;
					if (activated)
					{
						// Returns the wall to the Platforms layer and fades it in.
						// OnFadeInComplete then restarts its opacity variation.
						gameObject.layer = (int) Layer.Platforms;
						fade.FadeIn();
						EventManager.Instance.PostEvent("Sfx/Firefly/Wall", gameObject);
					}
					else
					{
						gameObject.layer = (int)Layer.Default;
						// The variation is stopped before fading out so it doesn't fight the fade.
						opacityVar.Active = false;
						fade.FadeOut();
						EventManager.Instance.PostEvent("Sfx/Firefly/Wall", EventAction.StopSound, gameObject);
					}
				}
			}
		}

		// Public methods ------------------------------

		protected override bool StartsActive()
		{
			return true;
		}

		protected override sealed void Do1_Awake()
		{
			instances.Add(this);
			opacityVar = GetComponent<OpacityVariation>();
			fade = GetComponent<SpriteOpacityFade>();
			fade.FadeInComplete += OnFadeInComplete;
			// Count is floor(scaleX × scaleY × 0.1536). A 10×5 wall gives 7.68, so 7 fireflies. An
			// area below about 6.5 gives none.
			int fireflyCount = Mathf.FloorToInt(transform.lossyScale.x * transform.lossyScale.y * FIREFLY_COUNT_COEFF);
			string fireflyPrefab = Color == FireflyColor.Blue? BLUE_FIREFLY_PREFAB : RED_FIREFLY_PREFAB;
			// Fireflies are spread within ±45% of the scale on each axis around the wall's
			// position. Example: an x scale of 10 gives ±4.5.
			float randX = transform.lossyScale.x * FIREFLY_POS_RANDOM;
			float randY = transform.lossyScale.y * FIREFLY_POS_RANDOM;
			for (int i = 0; i < fireflyCount; i++)
			{
				// Fireflies are created under the wall's parent, as its siblings rather than its
				// children.
				Firefly firefly = Layout.CreateGameObject(fireflyPrefab, transform.parent).GetComponent<Firefly>();
				firefly.Init(transform.position.x + Random.Range(-randX, randX), transform.position.y + Random.Range(-randY, randY));
				fireflies.Add(firefly);
			}
		}

		public sealed override void Do1_Start()
		{
			if (Activated)
			{
				EventManager.Instance.PostEvent("Sfx/Firefly/Wall", gameObject);
			}
		}

		protected sealed override void OnDestroy()
		{
			instances.Remove(this);
		}
		
		public void OnLanternActivated(FireflyLantern lantern)
		{
			// Walls of other colors are told to activate. The setter ignores an unchanged value,
			// but their fireflies are still sent back each time.
			if (lantern.Color == Color)
			{
				Activated = false;
				foreach (Firefly firefly in fireflies)
				{
					firefly.GoToLantern(lantern);
				}
			}
			else
			{
				Activated = true;
				foreach (Firefly firefly in fireflies)
				{
					firefly.GoBackToWall();
				}
			}
		}

		// Private methods -----------------------------

		private void OnFadeInComplete()
		{
			opacityVar.ResetVariationAndActivate(true);
		}
	}
}
