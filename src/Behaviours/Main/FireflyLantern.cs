/*
 * Colored lanterns lit by the player. All live lanterns are kept in a static list. When the player
 * collider enters an unlit lantern, every lantern is turned off, this one is lit, and each
 * FireflyWall is notified, so walls of this color release their fireflies to it and the others
 * re-form. Lighting or unlighting fades the sprite and orb particles and posts or stops sounds.
 * The sprite's opacity variation is paused during a fade and restarted when the sprite fade
 * completes.
 */
using UnityEngine;
using System.Collections.Generic;
using Fabric;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Behaviours.Variation;
using Priravia.Behaviours.Fading;

namespace Priravia.Behaviours.Main
{
	public class FireflyLantern : MainBehaviourModule
	{
		[SerializeField]
		private FireflyColor color;

		private string colorString;
		private bool activated;

		private OpacityVariation spriteOpacityVar;
		private SpriteOpacityFade spriteFade;

		private readonly List<SpriteOpacityFade> orbFades = new List<SpriteOpacityFade>();

		/// <summary>
		/// Filled in Awake and emptied in OnDestroy. Lanterns exposes it read-only.
		/// </summary>
		private static readonly List<FireflyLantern> instances = new List<FireflyLantern>();

		public static readonly IList<FireflyLantern> Lanterns = instances.AsReadOnly();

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
				// The setter acts only on a real change, so the loop in OnTriggerEnter2D that
				// turns off every lantern affects only the one that was lit.
				if (activated != value)
				{
					activated = value;
					// The variation is stopped for both directions. OnSpriteFadeComplete restarts
					// it once the fade ends.
					spriteOpacityVar.Active = false;
					if (activated)
					{
						spriteFade.FadeIn();
						foreach (SpriteOpacityFade fade in orbFades)
						{
							fade.FadeIn();
						}
						EventManager.Instance.PostEvent(string.Concat("Sfx/Firefly/Lantern", colorString),
							gameObject);
						EventManager.Instance.PostEvent("Sfx/Firefly/Slide", gameObject);
						EventManager.Instance.PostEvent("Sfx/Firefly/Flies", gameObject);
					}
					else
					{
						spriteFade.FadeOut();
						foreach (SpriteOpacityFade fade in orbFades)
						{
							fade.FadeOut();
						}
						EventManager.Instance.PostEvent("Sfx/Firefly/Flies", EventAction.StopSound, gameObject);
					}
				}
			}
		}

		public Vector2 LightPos
		{
			get { return transform.position; }
		}

		// Public methods ------------------------------

		protected override bool StartsActive()
		{
			return true;
		}

		protected override sealed void Do1_Awake()
		{
			instances.Add(this);
			Transform spriteChild = this.GetChildWithTag(Tag.AnimatedSprite);
			spriteOpacityVar = spriteChild.GetComponent<OpacityVariation>();
			spriteFade = spriteChild.GetComponent<SpriteOpacityFade>();
			spriteFade.FadeComplete += OnSpriteFadeComplete;
			Transform particlesChild = this.GetChildWithTag(Tag.ParticlesChild);
			// Iterating a Transform yields its direct children, and each is expected to carry a
			// SpriteOpacityFade.
			foreach (Transform particles in particlesChild)
			{
				orbFades.Add(particles.GetComponent<SpriteOpacityFade>());
			}
			// Any color other than Blue maps to "Red". The resulting string builds the lantern
			// sound event name here and in Activated.
			colorString = color == FireflyColor.Blue? "Blue" : "Red";
			RegisterSelfSound("Sfx/Firefly/Lantern" + colorString);
			RegisterSelfSound("Sfx/Firefly/Slide");
		}

		public sealed override void Do1_Start()
		{
			// Lanterns start unlit: the sprite and orbs sit at minimum opacity while the sprite
			// variation runs.
			spriteFade.SetCurrentValueToMin();
			spriteOpacityVar.ResetVariationAndActivate(false);
			foreach (SpriteOpacityFade fade in orbFades)
			{
				fade.SetCurrentValueToMin();
			}
		}

		protected sealed override void OnDestroy()
		{
			instances.Remove(this);
		}

		protected void OnTriggerEnter2D(Collider2D collider)
		{
			if (!Activated && collider.gameObject.CompareTag(Tag.PlayerCollider))
			{
				// This lantern is included, but it is unlit here, so the setter does nothing for
				// it.
				foreach (FireflyLantern lantern in Lanterns)
				{
					lantern.Activated = false;
				}
				Activated = true;
				foreach (FireflyWall wall in FireflyWall.Walls)
				{
					wall.OnLanternActivated(this);
				}
			}
		}

		// Private methods -----------------------------
	
		private void OnSpriteFadeComplete()
		{
			spriteOpacityVar.ResetVariationAndActivate(false);
		}
	}
}
