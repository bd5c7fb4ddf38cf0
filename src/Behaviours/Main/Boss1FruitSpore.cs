/*
 * Animates one spore from a successful fruit hit. Init sends it toward a random nearby point, and
 * arrival switches on horizontal and vertical drift. FadeOut stops the opacity variation and fades
 * the sprite, and the object is destroyed when the fade ends.
 */
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Variation;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Boss1FruitSpore : ListedMainBehaviourModule<Boss1FruitSpore>
    {
        #region EDITOR UI
        private static readonly Vector2 SpreadFactor = new Vector2(10f, 5f);
        #endregion

        #region Behaviours
        private MoveTo moveTo;
        private SpriteOpacityFade opacityFade;
        private OpacityVariation opacityVar;
        private HorizontalVariation horizontalVar;
        private VerticalVariation verticalVar;
        #endregion

        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do2_Awake()
        {
            moveTo = GetComponent<MoveTo>();
            opacityFade = GetComponent<SpriteOpacityFade>();
            opacityVar = GetComponent<OpacityVariation>();
            horizontalVar = GetComponent<HorizontalVariation>();
            verticalVar = GetComponent<VerticalVariation>();

            moveTo.StopMoving += OnMoveToComplete;
            opacityFade.FadeOutComplete += OnFadeOutComplete;
        }

        public void Init()
        {
            float speedMultiplier = Random.Range(.75f, 1f);
            // One random factor from 0.75 to 1 scales both MaxSpeed and Acceleration, and it
            // compounds if Init is called again.
            moveTo.MaxSpeed *= speedMultiplier;
            moveTo.Acceleration *= speedMultiplier;

            // A random unit-circle point stretched by (10, 5) sets the target; for example, (0.5,
            // -0.4) becomes (5, -2). This spreads spores up to 10 sideways and 5 vertically from
            // the position set before Init.
            moveTo.MoveToward((Vector2)transform.position + Vector2.Scale(Random.insideUnitCircle, SpreadFactor));
        }

        public void FadeOut()
        {
            opacityVar.Active = false;
            opacityFade.FadeOut();
        }

        private void OnMoveToComplete()
        {
            horizontalVar.ResetVariationAndActivate(false);
            verticalVar.ResetVariationAndActivate(false);
        }

        private void OnFadeOutComplete()
        {
            Destroy(gameObject);
        }
    }
}
