/*
 * Keeps one gravity state shared by every switch in the scene and lets the player flip it by
 * touching any switch. Each switch adds itself to a static list on awake and removes itself on
 * destroy, so a flip can recolour and sound all live switches. A change updates the direction sign
 * and angle, tells the EventManager, then raises GravityChanged for listeners. Each switch has its
 * own 2.5-second cooldown after it flips gravity.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Fading;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Timers;
using UnityEngine;
using Fabric;

namespace Priravia.Behaviours.Main
{
    public class GravitySwitch : MainBehaviourModule
    {
        public const float NORMAL_GRAVITY_DIRECTION = 1f;
        public const float INVERT_GRAVITY_DIRECTION = -1f;

        public const float NORMAL_GRAVITY_ANGLE = 0f;
        public const float INVERT_GRAVITY_ANGLE = 180;

        private const float SWITCH_RESET_TIME = 2.5f;

        private static readonly List<GravitySwitch> instances = new List<GravitySwitch>();

        private static bool invertGravity = false;
        private static float gravityDirection = NORMAL_GRAVITY_DIRECTION;
        private static float gravityAngle = NORMAL_GRAVITY_ANGLE;

        private SpriteColorFade spriteColorFade;
        private SpriteColorFade lightColorFade;
        private LightColorFade realLightColorFade;

        private Timer timer;

        public static bool InvertGravity
        {
            get { return invertGravity; }
            set
            {
                // Assigning the current value does nothing, so no fade, sound or event fires
                // without a real change.
                if (InvertGravity != value)
                {
                    // Set value
                    invertGravity = value;
                    // Direction and angle are updated before switches and listeners are notified,
                    // so handlers read the new values: inverting gives -1 and 180, restoring gives
                    // 1 and 0.
                    GravityDirection = invertGravity ? INVERT_GRAVITY_DIRECTION : NORMAL_GRAVITY_DIRECTION;
                    GravityAngle = invertGravity ? INVERT_GRAVITY_ANGLE : NORMAL_GRAVITY_ANGLE;

                    // Update gravity switches colors
                    foreach (var gravitySwitch in instances)
                        gravitySwitch.UpdateGravitySwitch();

                    // Update sensor
                    EventManager.Instance.SetGravity(invertGravity);

                    // Call Gravity Changed event
                    OnGravityChanged();
                }
            }
        }

        public static float GravityDirection
        {
            get { return gravityDirection; }
            private set
            {
                gravityDirection = value;
            }
        }

        public static float GravityAngle
        {
            get { return gravityAngle; }
            set { gravityAngle = value; }
        }

        // Event
        public static event GameEngineAction GravityChanged;
        private static void OnGravityChanged()
        {
            if (GravityChanged != null)
                GravityChanged();
        }

        protected override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do1_Awake()
        {
            instances.Add(this);

            var animatedSpriteTransform = this.GetChildWithTag("AnimatedSprite");
            spriteColorFade = animatedSpriteTransform.GetComponent<SpriteColorFade>();
            lightColorFade = animatedSpriteTransform.GetChildWithTag("LightChild").GetComponent<SpriteColorFade>();
            realLightColorFade = this.GetChildWithTag("RealLightChild").GetComponent<LightColorFade>();

            timer = CreateTimer(SWITCH_RESET_TIME);

            RegisterSelfSound("Sfx/Gravity");
        }

        protected sealed override void OnDestroy()
        {
            instances.Remove(this);
        }

        protected void OnTriggerEnter2D(Collider2D collider)
        {
            // This switch's cooldown blocks another flip from it for 2.5 seconds. Other switches
            // check only their own timers and can still flip gravity.
            if (timer.IsDone(false) && collider.gameObject.CompareTag("PlayerCollider"))
            {
                InvertGravity = !InvertGravity;
                timer.Start();
            }
        }

        /// <summary>
        /// Fades the sprite, the light sprite and the scene light in while gravity is inverted and
        /// out while it is normal, reading the shared static flag.
        /// </summary>
        private void UpdateGravitySwitch()
        {
            if (invertGravity)
            {
                spriteColorFade.FadeIn();
                lightColorFade.FadeIn();
                realLightColorFade.FadeIn();

                EventManager.Instance.PostEvent("Sfx/Gravity/On", gameObject);
            }
            else
            {
                spriteColorFade.FadeOut();
                lightColorFade.FadeOut();
                realLightColorFade.FadeOut();

                EventManager.Instance.PostEvent("Sfx/Gravity/Off", gameObject);
            }
        }
    }
}
