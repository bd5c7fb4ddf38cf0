/*
 * Base for collectable key stones. On pickup it stops the stone's bobbing and tilting at zero,
 * sends the stone toward the picker while shrinking it, and plays the pickup sound.
 */
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Tools;
using UnityEngine;
using Fabric;

namespace Priravia.Behaviours.Main
{
    public abstract class KeyStone : SpecialLevelTrigger
    {
        protected static Vector2 BouOffset = new Vector2(0, 0.25f);

        private MoveTo moveTo;
        private Resize resize;

        private VerticalVariation verticalVar;
        private AngleVariation angleVar;

        protected sealed override void Do2_Awake()
        {
            moveTo = GetComponent<MoveTo>();
            resize = GetComponent<Resize>();

            var animatedSprite = transform.GetChildWithTag("AnimatedSprite");
            verticalVar = animatedSprite.GetComponent<VerticalVariation>();
            angleVar = animatedSprite.GetComponent<AngleVariation>();
        }

        protected void PickedUp(Component picker)
        {
            verticalVar.StopVariationAndSetValue(0);
            angleVar.StopVariationAndSetValue(0);

            moveTo.MoveToward(picker);
            resize.FadeOut();

            EventManager.Instance.PostEvent("Sfx/KeyStone/PickUp");
        }

        /// <summary>
        /// True while the shrink or the move toward the picker is still running. Callers can poll
        /// it to wait for the pickup to finish.
        /// </summary>
        public bool IsFading()
        {
            return resize.IsFading() || moveTo.Moving;
        }
    }
}
