/*
 * Plays a boss head's attack, scream and fall by driving position and angle fades on the head and
 * on its child parts, and pauses the idle sway variations while those fades run. Awake gathers the
 * components, pairing each child's angle variation with its angle fade and keeping variations
 * without a fade in a separate list. Start lengthens the interference effects and starts the sway.
 * Attack runs a coroutine of charge, wait, strike, recoil and return, and each step waits for the
 * position fade to finish. Collision is switched by moving the faded child objects between the
 * Default and Enemies layers.
 */
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Timers;
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Boss2Head : Boss2Part
    {
        private const float CHARGE_FADE = 0.75f;
        /// <summary>
        /// Entry i is used by the i-th entry of angleFades, so every angle array needs at least as
        /// many values as there are paired children.
        /// </summary>
        private static readonly float[] chargeAngles = { 10f, -10f, 20f, -20f };
        private const float CHARGE_POS = 3f;
        private const float ATTACK_WAIT = 1.25f;
        /// <summary>
        /// All zeros, so the strike snaps every paired child back into a straight line.
        /// </summary>
        private static readonly float[] attackAngles = { 0f, 0f, 0f, 0f };
        private const float ATTACK_FADE = 0.2f;
        /// <summary>
        /// Only the y of the position fade's maximum is set; x stays 0, so the head only moves
        /// vertically.
        /// </summary>
        private const float ATTACK_POS = -11.3f;
        private const float POST_ATTACK_WAIT = 0.1f;
        private static readonly float[] postAttackAngles = { 7.5f, -7.5f, 15f, -15f };
        private const float POST_ATTACK_FADE = 0.3f;
        private const float POST_ATTACK_POS = -6f;
        private const float FINAL_FADE = 0.65f;
        private const float SCREAM_FADE = 0.5f;
        private const float FALL_FADE = 0.7f;

        // ===== PUBLIC PROPERTIES =====
        public MaterialColorFade ColorFade
        {
            get { return colorFade; }
        }

        // ===== PRIVATE ATTRIBUTES =====
        private VerticalVariation verticalVar;                          // Vertical variation (attack effect)
        private HorizontalVariation horizontalVar;                      // Horizontal variation (attack effect)
        private PositionFade positionFade;                              // Position fade
        private AngleFade globalAngleFade;                              // Angle fade for moving around a second time
        private List<AngleVariation> angleVars;                         // Angle variation behaviours
        private List<AngleVariation> additionalAngleVars;               // Angle variation behaviours that don't fade
        private List<AngleFade> angleFades;                             // Angle fade behaviours
        private MaterialColorFade colorFade;                            // Color fade
        private Timer attackTimer;                                      // Timer for the attack delay
        private Boss2Manager manager;                                   // Reference to the manager
        private List<VariationInterference> varInterferences;           // Variation interference effects list

        protected sealed override void Do1_Awake()
        {
            // Get angle variations and fades
            verticalVar = GetComponent<VerticalVariation>();
            horizontalVar = GetComponent<HorizontalVariation>();
            positionFade = GetComponent<PositionFade>();
            globalAngleFade = GetComponent<AngleFade>();
            colorFade = GetComponent<MaterialColorFade>();

            // Store interference
            varInterferences = new List<VariationInterference>();
            varInterferences.Add(GetComponent<VariationInterference>());

            // Add actions
            positionFade.FadeOutComplete += delegate { verticalVar.Active = true; };

            // Get angle variations and fades of the children
            angleVars = new List<AngleVariation>();
            additionalAngleVars = new List<AngleVariation>();
            angleFades = new List<AngleFade>();

            // Only direct children are scanned.
            foreach (Transform child in transform)
            {
                // Get angle variations and fades
                AngleVariation avs = child.GetComponent<AngleVariation>();
                AngleFade afs = child.GetComponent<AngleFade>();
                VariationInterference vif = child.GetComponent<VariationInterference>();

                // A child with both a variation and a fade joins the paired lists at the same
                // index. A variation without a fade is still switched with the others but never
                // faded. A fade without a variation is ignored.
                if (avs != null)
                {
                    if (afs != null)
                    {
                        angleVars.Add(avs);
                        angleFades.Add(afs);

                        // Add actions
                        afs.FadeOutComplete += delegate { avs.Active = true; };
                    }
                    else
                    {
                        additionalAngleVars.Add(avs);
                    }
                }

                if (vif != null)
                {
                    varInterferences.Add(vif);
                }
            }

            // Create timer
            attackTimer = CreateTimer(1f);

            // Make reactive parts inactive
            SetCollisionActive(false);
        }

        public sealed override void Do1_Start()
        {
            manager = Boss2Manager.Instance;

            // Extend the duration of the variation interferences
            foreach (VariationInterference vif in varInterferences)
            {
                vif.Duration = 3f;
            }

            // Start the variations
            SetAngleVarsActive(true);
        }

        public void Attack(bool angry)
        {
            StartCoroutine(ExecuteAttack(angry));
        }

        /// <summary>
        /// Timeline: the charge fades in over 0.75 s while the alert colour fades in over 2.0 s
        /// (0.75 + 1.25). The 1.25 s wait then runs, so the colour peaks as the strike begins. The
        /// 0.2 s strike, 0.1 s pause, 0.3 s recoil and 0.65 s return follow.
        /// </summary>
        private IEnumerator<object> ExecuteAttack(bool angry)
        {
            // Post charge sound
            Fabric.EventManager.Instance.PostEvent("Sfx/Boss2/HeadAttackCharge", this.gameObject);

            // Turn off vars and fade-in new position
            SetAngleVarsActive(false);
            FadeInWithMaxValues(manager.DefaultMovement, CHARGE_FADE, CHARGE_POS, chargeAngles);

            // Turn on color fade
            colorFade.FadeIn(CHARGE_FADE + 1.25f);

            // Wait for fade-in
            yield return new WaitWhile(IsFading);

            // Wait
            yield return attackTimer.WaitFor(ATTACK_WAIT);

            // Post attack sound
            Fabric.EventManager.Instance.PostEvent("Sfx/Boss2/HeadWoosh", this.gameObject);

            // Enable collision
            SetCollisionActive(true);

            // Charge to a new angle and position
            FadeInWithMaxValues(manager.AttackMovement, ATTACK_FADE, ATTACK_POS, attackAngles);

            // Wait for fade-in
            yield return new WaitWhile(IsFading);

            // Shake camera
            if (angry)
            {
                manager.Earthquake();
            }
            else
            {
                SingletonBehaviour<MainCamera>.Instance.Shake(2f, 2f);
            }

            // Attack sound
            Fabric.EventManager.Instance.PostEvent("Sfx/Boss2/HeadAttack", this.gameObject);

            // Wait a bit
            yield return attackTimer.WaitFor(POST_ATTACK_WAIT);

            // Disable collision
            SetCollisionActive(false);

            // Start hiding the alert circle
            colorFade.FadeOut(POST_ATTACK_FADE);

            // Fade to a different angle (not zero) and position
            FadeInWithMaxValues(manager.AttackMovement, POST_ATTACK_FADE, POST_ATTACK_POS, postAttackAngles);

            // Wait for fade-in
            yield return new WaitWhile(IsFading);

            // Fade back to the default position over time, lingering
            FadeOut(manager.AttackMovement, FINAL_FADE);

            // Wait for fade-out
            yield return new WaitWhile(IsFading);

            // Callback
            OnAttackComplete();
        }

        /// <summary>
        /// Restarts the interference on the head and on every child that has one.
        /// </summary>
        public void DamagedAnimation()
        {
            foreach (VariationInterference vif in varInterferences)
            {
                vif.StartInterference();
            }
        }

        /// <summary>
        /// Only the angles are faded, to the charge angles; the position is left where it is. The
        /// horizontal variation adds a shake.
        /// </summary>
        public void Scream()
        {
            SetAngleVarsActive(false);
            horizontalVar.Active = true;
            FadeInWithMaxValues(manager.AttackMovement, SCREAM_FADE, chargeAngles);
        }

        /// <summary>
        /// When the position fade completes its fade-out, the vertical sway restarts, and each
        /// angle fade's completion restarts its child's sway. Variations without a fade have no
        /// such handler, so they stay off.
        /// </summary>
        public void StopScreaming()
        {
            horizontalVar.Active = false;
            FadeOut(manager.DefaultMovement, SCREAM_FADE);
        }

        /// <summary>
        /// Drops to strike depth with the recoil angles and also tilts the head's own angle fade.
        /// Nothing fades these back.
        /// </summary>
        public void Fall()
        {
            horizontalVar.Active = false;
            FadeInWithMaxValues(manager.AttackMovement, FALL_FADE, ATTACK_POS, postAttackAngles);
            globalAngleFade.FadeIn(FALL_FADE);
        }

        // ===== GENERAL =====
        private void SetAngleVarsActive(bool active)
        {
            // Check for variation interference and cancel it
            if (!active)
            {
                foreach (VariationInterference vif in varInterferences)
                {
                    vif.StopInterference();
                }
            }

            // Set the states of the behaviours
            verticalVar.Active = active;

            foreach (AngleVariation avs in angleVars)
            {
                avs.Active = active;
            }

            foreach (AngleVariation avn in additionalAngleVars)
            {
                avn.Active = active;
            }

            // Block the fade behaviours
            if (!active)
            {
                // Freezing each minimum at its current value makes fades start and end at the
                // current swayed pose. For example, a head swayed to y = 0.4 charges from 0.4 to 3
                // and later returns to 0.4, instead of jumping to a fixed rest value.
                positionFade.MinValue = positionFade.CurrentValue;

                foreach (AngleFade afs in angleFades)
                {
                    afs.MinValue = afs.CurrentValue;
                }
            }
        }

        /// <summary>
        /// Sets both the vertical position fade and every angle fade with one curve and duration.
        /// </summary>
        private void FadeInWithMaxValues(AnimationCurve curve, float fadeInTime, float yPos, float[] angles)
        {
            FadeInWithMaxValues(curve, fadeInTime, yPos);
            FadeInWithMaxValues(curve, fadeInTime, angles);
        }

        private void FadeInWithMaxValues(AnimationCurve curve, float fadeInTime, float yPos)
        {
            positionFade.CustomCurve = curve;
            positionFade.MaxValue = new Vector2(0f, yPos);
            positionFade.FadeIn(fadeInTime);
        }

        private void FadeInWithMaxValues(AnimationCurve curve, float fadeInTime, float[] angles)
        {
            // Loops over angleFades.Count, so the angle array must be at least that long.
            for (int i = 0; i < angleFades.Count; i++)
            {
                AngleFade afs = angleFades[i];
                afs.CustomCurve = curve;
                afs.MaxValue = angles[i];
                afs.FadeIn(fadeInTime);
            }
        }

        private void FadeOut(AnimationCurve curve, float fadeOutTime)
        {
            positionFade.CustomCurve = curve;
            positionFade.FadeOut(fadeOutTime);

            foreach (AngleFade afs in angleFades)
            {
                afs.CustomCurve = curve;
                afs.FadeOut(fadeOutTime);
            }
        }

        /// <summary>
        /// Reports only the position fade, and ExecuteAttack's waits depend on it.
        /// </summary>
        public bool IsFading()
        {
            return positionFade.IsFading();
        }

        private void SetCollisionActive(bool active)
        {
            // The layer enum is cast to the engine's int layer index. Only the children with angle
            // fades change layer; the head object itself keeps its layer.
            Layer layer = active ? Layer.Enemies : Layer.Default;

            foreach (AngleFade afs in angleFades)
            {
                afs.gameObject.layer = (int)layer;
            }
        }
    }
}
