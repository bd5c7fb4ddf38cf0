/*
 * Controls an enemy that switches between a circle and a square form depending on how many
 * colliders tagged Light overlap it. Only a change between zero and a positive count switches the
 * form. The square form sets the "Square" animator trigger and puts the object on the
 * DisabledEnemies layer and its collider child on Platforms. The circle form restores the Enemies
 * and Default layers. Each switch plays a transition sound, starts the new form's sound and stops
 * the other one.
 */
using Fabric;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Cuball : MainBehaviourModule
    {
        /// <summary>
        /// A count rather than a flag, so overlapping lights are handled. With two lights
        /// overlapping, one leaving keeps the square form.
        /// </summary>
        private int lightCount = 0;
        private Transform colliderChild;
        private Animator spriteAnimator;

        public int LightCount
        {
            get
            {
                return lightCount;
            }
            set
            {
                // Compares old and new signs before the assignment below. For example, 1 to 2
                // changes nothing, while 1 to 0 switches to the circle form.
                if ((LightCount > 0) != (value > 0))
                {
                    if (value > 0)
                    {
                        spriteAnimator.SetTrigger("Square");
                        gameObject.layer = (int)Layer.DisabledEnemies;
                        colliderChild.gameObject.layer = (int)Layer.Platforms;
                        EventManager.Instance.PostEvent("Sfx/Enemies/Cuball/CtoS", this.gameObject);
                        EventManager.Instance.PostEvent("Sfx/Enemies/Cuball/Square", this.gameObject);
                        // Stops the circle sound so only the square form's sound keeps playing.
                        EventManager.Instance.PostEvent("Sfx/Enemies/Cuball/Circle", EventAction.StopSound, this.gameObject);
                    }
                    else
                    {
                        spriteAnimator.SetTrigger("Circle");
                        gameObject.layer = (int)Layer.Enemies;
                        colliderChild.gameObject.layer = (int)Layer.Default;
                        EventManager.Instance.PostEvent("Sfx/Enemies/Cuball/StoC", this.gameObject);
                        EventManager.Instance.PostEvent("Sfx/Enemies/Cuball/Circle", this.gameObject);
                        EventManager.Instance.PostEvent("Sfx/Enemies/Cuball/Square", EventAction.StopSound, this.gameObject);
                    }
                }

                lightCount = value;
            }
        }

        protected override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            // The child tagged "ColliderChild" is the object whose layer switches between Default
            // and Platforms.
            colliderChild = this.GetChildWithTag("ColliderChild");
            spriteAnimator = this.GetComponent<Animator>();
            RegisterSelfSound("Sfx/Enemies/Cuball");
            // Starts the circle sound to match the initial count of zero.
            EventManager.Instance.PostEvent("Sfx/Enemies/Cuball/Circle", this.gameObject);
        }

        protected sealed override void Do1_OnRunningUpdate()
        {
            if (Running)
            {
                this.spriteAnimator.Unpause();
            }
            else
            {
                this.spriteAnimator.Pause();
            }
        }

        protected void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.gameObject.tag.MatchTags("Light"))
            {
                // Every entering collider tagged Light adds one. The matching exit below subtracts
                // one.
                LightCount++;
            }
        }

        protected void OnTriggerExit2D(Collider2D collider)
        {
            if (collider.gameObject.tag.MatchTags("Light"))
            {
                LightCount--;
            }
        }
    }
}
