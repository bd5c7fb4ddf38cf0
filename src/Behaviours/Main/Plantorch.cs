/*
 * A torch plant that the player lights by touching it while carrying light; it then shows a light,
 * a light collider and particles and plays its sound. Awake finds child components by tag and
 * subscribes to their fade completion events. Start sets everything directly to the serialized
 * state without fading. Setting Activated runs fades instead. The completion handlers disable
 * objects and stop the sound after a fade-out, or start the opacity variation after a fade-in.
 * Each real change of Activated is reported through StateChanged.
 */
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Fabric;
using UnityEngine;
using Tag = Priravia.Engine.Tools.Tag;
using Layer = Priravia.Engine.Tools.Layer;
using Priravia.Engine.Tools;

namespace Priravia.Behaviours.Main
{
    public class Plantorch : MainBehaviourModule
    {
        /// <summary>
        /// Serialized initial state, read by Start to set the torch lit or unlit without fading.
        /// </summary>
        [SerializeField]
        private bool activated;
        private LightRangeFade realLightFade;
        private Resize realLightColliderResize;
        private OpacityVariation lightOpacityVar;
        private SpriteOpacityFade lightFade;
        private Transform particlesTransform;

        /// <summary>
        /// Receives the new Activated value; raised only when the value actually changes.
        /// </summary>
        public GameEngineAction<bool> StateChanged;

        public bool Activated
        {
            get
            {
                return activated;
            }

            set
            {
                if (activated != value)
                {
                    activated = value;

                    if (activated)
                    {
                        // Objects are enabled before fading in because a finished fade-out leaves
                        // them disabled.
                        realLightColliderResize.gameObject.SetActive(true);
                        realLightColliderResize.FadeIn();
                        realLightFade.FadeIn();

                        lightFade.gameObject.SetActive(true);
                        lightFade.FadeIn();

                        particlesTransform.gameObject.SetActive(true);

                        EventManager.Instance.PostEvent("Sfx/Plantorch", gameObject);
                    }
                    else
                    {
                        realLightColliderResize.FadeOut();
                        realLightFade.FadeOut();
                        // The opacity variation stops at once and is restarted only by
                        // OnLightFadeInComplete.
                        lightOpacityVar.Active = false;
                        lightFade.FadeOut();
                    }

                    OnStateChanged();
                }
            }
        }

        private void OnStateChanged()
        {
            // Without subscribers, the change is not reported.
            if (StateChanged == null)
                return;

            StateChanged(Activated);
        }

        protected override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            var realLightChild = this.GetChildWithTag(Tag.RealLightChild);
            realLightFade = realLightChild.GetComponent<LightRangeFade>();
            var plantorchLightChild = realLightChild.GetChildWithTag(Tag.PlantorchLight);
            realLightColliderResize = plantorchLightChild.GetComponent<Resize>();
            realLightColliderResize.FadeOutComplete += OnRealLightColliderFadeOutComplete;

            var animatedSprite = this.GetChildWithTag(Tag.AnimatedSprite);
            var lightChild = animatedSprite.GetChildWithTag(Tag.LightChild);
            lightOpacityVar = lightChild.GetComponent<OpacityVariation>();
            lightFade = lightChild.GetComponent<SpriteOpacityFade>();
            lightFade.FadeInComplete += OnLightFadeInComplete;
            lightFade.FadeOutComplete += OnLightFadeOutComplete;

            particlesTransform = animatedSprite.GetChildWithTag(Tag.ParticlesChild);
        }

        public sealed override void Do1_Start()
        {
            if (Activated)
            {
                realLightColliderResize.SetCurrentValueToMax();
                lightFade.SetCurrentValueToMax();
                // Start sets the light straight to its maximum, so the variation is started here
                // as well.
                lightOpacityVar.ResetVariationAndActivate(false, true);
                EventManager.Instance.PostEvent("Sfx/Plantorch", gameObject);
            }
            else
            {
                realLightColliderResize.SetCurrentValueToMin();
                lightFade.SetCurrentValueToMin();
                lightOpacityVar.Active = false;
            }

            // The collider, light and particles are enabled only for a lit start.
            realLightColliderResize.gameObject.SetActive(Activated);
            // Force layer because plantorch is rotback object (seemed better). Originally collider was a child of real light
            realLightColliderResize.gameObject.layer = (int)Layer.Light;
            lightFade.gameObject.SetActive(Activated);
            particlesTransform.gameObject.SetActive(Activated);
        }

        protected void OnTriggerEnter2D(Collider2D collider)
        {
            if (!Activated && collider.gameObject.CompareTag("PlayerCollider"))
            {
                // Player child child
                var player = collider.transform.parent.GetComponent<Player>();
                // Only a player carrying light lights the torch; nothing in this handler turns it
                // off.
                if (player.HasLight)
                    Activated = true;
            }
        }

        private void OnRealLightColliderFadeOutComplete()
        {
            // The collider stays enabled during its fade-out and is disabled only when that fade
            // completes.
            realLightColliderResize.gameObject.SetActive(false);
        }

        private void OnLightFadeInComplete()
        {
            lightOpacityVar.ResetVariationAndActivate(false, true);
        }

        private void OnLightFadeOutComplete()
        {
            // Light and particles are disabled and the sound stopped only after the light fade-out
            // finishes.
            lightFade.gameObject.SetActive(false);
            particlesTransform.gameObject.SetActive(false);

            Fabric.EventManager.Instance.PostEvent("Sfx/Plantorch", EventAction.StopSound, gameObject);
        }
    }
}
