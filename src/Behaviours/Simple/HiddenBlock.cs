/*
 * Sizes the light sprite on the child tagged LightChild in proportion to the block's world scale.
 */
using UnityEngine;
using Priravia.Engine.Tools; // ComponentExtension

namespace Priravia.Behaviours.Simple
{
    public class HiddenBlock : MonoBehaviour
    {
        private const float MULT = 0.1f;
        private const float ADD = 0.3f;

        protected void Awake()
        {
            Transform lightChild = this.GetChildWithTag("LightChild");
            lightChild.SetGlobalScale2D(10, 10);
            SpriteRenderer lightSpriteRenderer = lightChild.GetComponent<SpriteRenderer>();
            // A world scale of (20, 10) gives a light size of 20*0.1+0.3 by 10*0.1+0.3, which is
            // (2.3, 1.3).
            lightSpriteRenderer.size = (Vector2)transform.lossyScale * MULT + new Vector2(ADD, ADD);
        }
    }

} // Priravia.Behaviours.Simple
