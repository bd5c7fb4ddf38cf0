/*
 * Makes a collectable trigger that dims itself when the current level's save data marks it as
 * already picked up. In that case, both the animated sprite and its light child drop to half
 * opacity at Awake. Any trigger entry passed in by the Trigger base plays the pickup sound and
 * destroys the object.
 */
using Fabric;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Collectable : Trigger<Collectable>
    {
        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do2_Awake()
        {
            // The cast requires the current layout to be a Level; any other layout type throws
            // InvalidCastException.
            if (((Level)Singleton<GameEngine>.Instance.CurrentLayout).SaveData.collectablePickedUp)
            {
                Transform parent = this.GetChildWithTag("AnimatedSprite");
                parent.GetComponent<SpriteRenderer>().SetOpacity(0.5f);
                Transform child = parent.GetChildWithTag("LightChild");
                child.GetComponent<SpriteRenderer>().SetOpacity(0.5f);
                // The light's opacity variation is reset after its opacity is set to 0.5, with
                // both flags true.
                child.GetComponent<OpacityVariation>().ResetVariation(true, true);
            }
        }

        protected sealed override void Do1_OnTriggerEnter2D(Collider2D collider)
        {
            EventManager.Instance.PostEvent("Sfx/Collectable/PickUp", this.gameObject);
            // The pickup sound is posted on this object just before it is scheduled for
            // destruction.
            Destroy(this.gameObject);
        }
    }
}
