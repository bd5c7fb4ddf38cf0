/*
 * Drives one leg of a two-legged boss through its attacks and its destruction. Awake gathers three
 * matching per-segment angle components from the leg, its Enemy-tagged child and that child's
 * Enemy-tagged child, along with particles, charge auras and switch visuals, and sorts the
 * inspector attack positions into super, normal (Sting/Slide) and destroyed-state
 * (RocksNear/RocksFar) pools. Each attack runs as an ExecuteAttack coroutine that moves the
 * segments through charge, strike and rest poses, using IsFading to decide when each step ends.
 * The leg reads its ConflictingLeg's current attack to avoid clashing poses, and destroying one
 * leg prunes the other leg's normal pool. In a super attack, the trap manager's lerp position
 * decides between a hit and a miss, and a miss enables the switch trigger.
 */
using Fabric;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Serializable;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Timers;
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Boss2Leg : Boss2Part
    {
        #region CONSTS
        /// <summary>
        /// Trap lerp positions below this count as a super-attack hit; LerpAngles also divides by
        /// it, so a trap at 0.5 or lower maps to the final pose.
        /// </summary>
        private const float TRAP_LIMIT = 0.5f;
        /// <summary>
        /// Number of segment angles LerpAngles builds, matching the three AngleFades gathered in
        /// Awake.
        /// </summary>
        private const int LEG_PART_COUNT = 3;
        private const float CHARGE_FADE = 0.75f;
        private const float NORMAL_ATTACK_WAIT = 1.25f;
        private const float SUPER_ATTACK_WAIT = 4f;
        private const float ATTACK_FADE = 0.2f;
        private const float POST_ATTACK_WAIT = 0.1f;
        private const float POST_ATTACK_FADE = 0.3f;
        private const float FINAL_FADE = 0.65f;
        /// <summary>
        /// Used as the VariationInterference duration in Do1_Start; DAMAGED_WAIT is slightly longer
        /// and is what the coroutine waits after a leg is destroyed while stuck.
        /// </summary>
        public const float DAMAGED_ANIMATION = 3f;
        private const float DAMAGED_WAIT = 3.2f;
        #endregion
        #region INSPECTOR VARIABLES
        [SerializeField]
        protected Vector3 defaultPosition = new Vector3();
        [SerializeField]
        private List<Boss2AttackPosition> attackPositions = new List<Boss2AttackPosition>();
        #endregion
        #region GENERAL VARIABLES
        /// <summary>
        /// Takes the last Super entry in attackPositions if there are several, and stays null if
        /// there is none.
        /// </summary>
        private Boss2AttackPosition superAttack;
        /// <summary>
        /// Sting and Slide attacks; UpdateAttacksToOtherLeg can swap this for a filtered copy.
        /// </summary>
        private List<Boss2AttackPosition> normalAttacks = new List<Boss2AttackPosition>(5);
        private List<Boss2AttackPosition> destroyedAttacks = new List<Boss2AttackPosition>(2);
        /// <summary>
        /// Index 0 is this object, 1 is the Enemy child and 2 is the grandchild (the sting);
        /// angleVars, angleFades and varInterferences stay index-aligned until DestroyLeg removes
        /// the last entry of angleVars and angleFades.
        /// </summary>
        private List<AngleVariation> angleVars = new List<AngleVariation>(LEG_PART_COUNT);
        private List<AngleFade> angleFades = new List<AngleFade>(LEG_PART_COUNT);
        private List<VariationInterference> varInterferences = new List<VariationInterference>();
        /// <summary>
        /// Index 0 and 1 are the auras under the first two segments, and index 2 is ChargeParticles
        /// under the sting; ExecuteAttack picks 2 for Super, 0 for RocksNear and 1 for RocksFar.
        /// </summary>
        private List<EnergyChargeAura> chargeAuras = new List<EnergyChargeAura>();
        private SpriteColorFade stingColorFade;
        private SpriteOpacityFade stingOpacityFade;
        private MoveTo stingMoveTo;
        private Switch switchObject;
        private SpriteColorFade switchSpriteColorFade;
        private SpriteOpacityFade switchSpriteOpacityFade;
        private SpriteOpacityFade switchLightOpacityFade;
        private OpacityVariation switchLightOpacityVar;
        private ParticleSystem stingParticles;
        private ParticleSystem slideParticles;
        private ParticleSystem deathParticles;
        private Timer attackTimer;
        /// <summary>
        /// Must be assigned before any attack or destruction, because AvailableAttacks, DestroyLeg
        /// and UpdateAttacksToOtherLeg dereference it without a null check.
        /// </summary>
        public Boss2Leg ConflictingLeg
        {
            get;
            set;
        }
        public bool Destroyed
        {
            get;
            private set;
        }
        private Boss2Manager manager;
        private Boss2TrapManager trapManager;
        /// <summary>
        /// Set when an attack coroutine starts and cleared in Do1_OnAttackComplete; the other leg
        /// reads it through ConflictingLeg to filter its own choices.
        /// </summary>
        private Boss2AttackPosition currentAttack;
        #endregion
        #region PUBLIC GETTERS
        public SpriteColorFade StingColorFade
        {
            get
            {
                return stingColorFade;
            }
        }
        #endregion
        #region CUSTOM EVENTS
        public event GameEngineAction LegDestroyed;
        /// <summary>
        /// Raised only by a non-instant DestroyLeg.
        /// </summary>
        private void OnLegDestroyed()
        {
            if (LegDestroyed != null)
                LegDestroyed();
        }
        #endregion
        #region BEHAVIOUR METHODS
        /// <summary>
        /// The tag lookups walk a fixed hierarchy, so the order of the Add calls sets the segment
        /// index that every later per-segment loop relies on.
        /// </summary>
        protected sealed override void Do1_Awake()
        {
            #region ANGLE
            angleVars.Add(GetComponent<AngleVariation>());
            angleFades.Add(GetComponent<AngleFade>());
            varInterferences.Add(GetComponent<VariationInterference>());
            var parChi = this.GetChildWithTag("ParticlesChild");
            chargeAuras.Add(parChi.GetComponent<EnergyChargeAura>());

            var angleChi = this.GetChildWithTag("Enemy");
            angleVars.Add(angleChi.GetComponent<AngleVariation>());
            angleFades.Add(angleChi.GetComponent<AngleFade>());
            varInterferences.Add(angleChi.GetComponent<VariationInterference>());
            var angleChi2 = angleChi.GetChildWithTag("ParticlesChild");
            chargeAuras.Add(angleChi2.GetComponent<EnergyChargeAura>());

            var sprChi = angleChi.GetChildWithTag("Enemy");
            angleVars.Add(sprChi.GetComponent<AngleVariation>());
            angleFades.Add(sprChi.GetComponent<AngleFade>());
            varInterferences.Add(sprChi.GetComponent<VariationInterference>());
            stingColorFade = sprChi.GetComponent<SpriteColorFade>();
            stingOpacityFade = sprChi.GetComponent<SpriteOpacityFade>();
            stingMoveTo = sprChi.GetComponent<MoveTo>();

            var boxChi = sprChi.GetChildWithTag("ColliderChild");
            switchObject = boxChi.GetComponent<Switch>();
            var switchChi = boxChi.GetChildWithTag("AnimatedSprite");
            switchSpriteColorFade = switchChi.GetComponent<SpriteColorFade>();
            switchSpriteOpacityFade = switchChi.GetComponent<SpriteOpacityFade>();
            var lightChi = boxChi.GetChildWithTag("LightChild");
            switchLightOpacityFade = lightChi.GetComponent<SpriteOpacityFade>();
            switchLightOpacityVar = lightChi.GetComponent<OpacityVariation>();

            var gParChi = sprChi.GetChildWithTag("ParticlesChild");
            stingParticles = gParChi.GetChildWithName("StingParticles").GetComponent<ParticleSystem>();
            slideParticles = gParChi.GetChildWithName("SlideParticles").GetComponent<ParticleSystem>();
            chargeAuras.Add(gParChi.GetChildWithName("ChargeParticles").GetComponent<EnergyChargeAura>());
            deathParticles = gParChi.GetChildWithTag("DeathParticles").GetComponent<ParticleSystem>();
            #endregion
            #region TIMER
            RegisterParticleSystem(stingParticles);
            RegisterParticleSystem(slideParticles);
            RegisterParticleSystem(deathParticles);

            // One timer serves every wait inside the attack coroutines.
            attackTimer = CreateTimer(1f);
            #endregion
            #region INITIALIZATION
            // Keeps the sting on the Default layer so it only joins the Enemies layer during a
            // strike.
            SetCollisionActive(false);

            foreach (var aura in chargeAuras)
                aura.Sound = "Sfx/Boss2/SuperSaiyanLeg";

            // Types outside the five handled cases are ignored, so they never join any pool.
            foreach (var attackPosition in attackPositions)
                switch (attackPosition.Type)
                {
                    case Boss2AttackType.Super:
                        superAttack = attackPosition;
                        break;
                    case Boss2AttackType.Sting:
                    case Boss2AttackType.Slide:
                        normalAttacks.Add(attackPosition);
                        break;
                    case Boss2AttackType.RocksNear:
                    case Boss2AttackType.RocksFar:
                        destroyedAttacks.Add(attackPosition);
                        break;
                }
            #endregion
        }
        public sealed override void Do1_Start()
        {
            manager = SingletonMainBehaviourModule<Boss2Manager>.Instance;
            trapManager = SingletonMainBehaviourModule<Boss2TrapManager>.Instance;

            // Making the rest angle the fade minimum means FadeOut brings each segment back to
            // where it started; the lambda captures the per-iteration angleVar, so each segment
            // restarts only its own idle variation when its fade-out ends.
            for (int i = 0; i < angleFades.Count; i++)
            {
                var angleFade = angleFades[i];
                var angleVar = angleVars[i];
                angleFade.MinValue = angleFade.CurrentValue;
                angleFade.FadeOutComplete += () => { angleVar.Active = true; };
            }

            foreach (var varInt in varInterferences)
                varInt.Duration = DAMAGED_ANIMATION;

            // The light's idle flicker begins only after it has fully faded in.
            switchLightOpacityFade.FadeInComplete += () =>
            {
                switchLightOpacityVar.ResetVariationAndActivate(true, true);
            };
            // The switch starts untriggerable, with its sprite colour and light at minimum, until
            // a missed super attack enables it.
            switchObject.TriggerEnabled = false;
            switchSpriteColorFade.SetCurrentValueToMin();
            switchLightOpacityFade.SetCurrentValueToMin();

            slideParticles.SetEmissionEnabled(false);
            SetAngleVarsActive(true);
        }
        protected sealed override void Do1_OnAttackComplete()
        {
            currentAttack = null;
        }
        #endregion
        #region GENERAL METHODS
        /// <summary>
        /// Picks the destroyed or normal pool and drops any attack that ConflictsWith the other
        /// leg's current attack index. For example, while the other leg runs an attack with Index
        /// 2, every candidate conflicting with 2 is removed, and the result can be empty if all of
        /// them conflict.
        /// </summary>
        private List<Boss2AttackPosition> AvailableAttacks()
        {
            var list = Destroyed ? destroyedAttacks : normalAttacks;
            if (ConflictingLeg.currentAttack == null)
                return list;

            var filtered = new List<Boss2AttackPosition>();
            foreach (var attack in list)
                if (!attack.ConflictsWith(ConflictingLeg.currentAttack.Index))
                    filtered.Add(attack);

            return filtered;
        }
        public void NormalAttack(float delay)
        {
            StartCoroutine(ExecuteAttack(AvailableAttacks().RandomElement(), delay));
        }
        public void SuperAttack()
        {
            StartCoroutine(ExecuteAttack(superAttack, 0f));
        }
        /// <summary>
        /// currentAttack is set before the delay, so the other leg already filters against it
        /// during the wait.
        /// </summary>
        private IEnumerator<object> ExecuteAttack(Boss2AttackPosition attack, float delay)
        {
            currentAttack = attack;

            yield return attackTimer.WaitFor(delay);
            // Stops the idle variation and freezes the current angles as the fade minimum, so the
            // charge fade starts from the leg's present pose.
            SetAngleVarsActive(false);
            FadeInWithMaxValues(manager.DefaultMovement, CHARGE_FADE, currentAttack.ChargeAngles());
            EventManager.Instance.PostEvent("Sfx/Boss2/LegAttackCharge", gameObject);

            if (currentAttack.Type == Boss2AttackType.Super)
            {
                // The colour fade spans both the charge fade and the wait, so the sting keeps
                // brightening until the strike.
                stingColorFade.FadeIn(CHARGE_FADE + SUPER_ATTACK_WAIT);
                // IsFading watches only the segment angles, so this returns when the charge pose
                // is reached, not when the colour fade ends.
                yield return new WaitWhile(IsFading);

                // This is the aura under the sting.
                var chargeAura = chargeAuras[2];
                chargeAura.FadeIn(SUPER_ATTACK_WAIT);
                yield return attackTimer.WaitFor(SUPER_ATTACK_WAIT);
                EventManager.Instance.PostEvent("Sfx/Boss2/LegWoosh", gameObject);
                chargeAura.FadeOut(ATTACK_FADE);
                SetCollisionActive(true);
                FadeInWithMaxValues(manager.AttackMovement, ATTACK_FADE, currentAttack.AttackAngles());

                // While the strike is fading in, its target angles are re-aimed every physics step
                // from the trap position, so the strike follows the trap as it moves.
                while (IsFading())
                {
                    var trapPosition = trapManager.GetLerpPosition();
                    AdjustFadeInMaxValues(trapPosition);
                    yield return new WaitForFixedUpdate();
                }
                {
                    // Hit or miss is judged from the trap position once the strike fade has
                    // finished.
                    var trapPosition = trapManager.GetLerpPosition();
                    if (trapPosition < TRAP_LIMIT)
                    {
                        //HIT
                        EventManager.Instance.PostEvent("Sfx/Boss2/StingAttack", gameObject);
                        trapManager.FallFaster();
                        manager.Earthquake();
                        yield return attackTimer.WaitFor(POST_ATTACK_WAIT);
                        SetCollisionActive(false);
                        stingColorFade.FadeOut(POST_ATTACK_FADE);
                        // After a hit the leg goes back to the charge pose, then FadeOut returns
                        // it to the rest pose saved as MinValue.
                        FadeInWithMaxValues(manager.DefaultMovement, POST_ATTACK_FADE, currentAttack.ChargeAngles());
                        yield return new WaitWhile(IsFading);
                        FadeOut(manager.DefaultMovement, FINAL_FADE);
                        yield return new WaitWhile(IsFading);
                    }
                    else
                    {
                        //MISS
                        SetCollisionActive(false);
                        SetSwitchActive(true);
                        stingColorFade.FadeOut(POST_ATTACK_FADE);
                        EventManager.Instance.PostEvent("Sfx/Boss2/LegStuck", gameObject);
                        // While stuck, the angles are snapped to track the trap each physics step
                        // until the leg is destroyed or the trap drops below TRAP_LIMIT.
                        do
                        {
                            trapPosition = trapManager.GetLerpPosition();
                            AdjustAngles(trapPosition);
                            yield return new WaitForFixedUpdate();
                        }
                        while (!Destroyed && trapPosition >= TRAP_LIMIT);

                        // If the leg is destroyed while stuck, it just lowers its remaining
                        // segments and waits out the damage animation.
                        if (Destroyed)
                        {
                            FadeOut(manager.DefaultMovement, POST_ATTACK_FADE);
                            yield return new WaitWhile(IsFading);
                            yield return attackTimer.WaitFor(DAMAGED_WAIT);
                        }
                        else
                        {
                            // If the trap passes the limit first, the switch closes and the leg
                            // recharges for SUPER_ATTACK_WAIT, then pulls free to the charge pose
                            // and rests.
                            SetSwitchActive(false);
                            chargeAura.FadeIn(SUPER_ATTACK_WAIT);
                            stingColorFade.FadeIn(SUPER_ATTACK_WAIT);
                            yield return attackTimer.WaitFor(SUPER_ATTACK_WAIT);
                            EventManager.Instance.PostEvent("Sfx/Boss2/LegUnstuck", gameObject);
                            manager.Earthquake();
                            chargeAura.FadeOut(ATTACK_FADE);
                            FadeInWithMaxValues(manager.DefaultMovement, ATTACK_FADE, currentAttack.ChargeAngles());
                            yield return new WaitWhile(IsFading);
                            yield return attackTimer.WaitFor(POST_ATTACK_WAIT);
                            SetCollisionActive(false);
                            stingColorFade.FadeOut(POST_ATTACK_FADE);
                            FadeOut(manager.DefaultMovement, FINAL_FADE);
                            yield return new WaitWhile(IsFading);
                        }
                    }
                }
            }
            else
            {
                // Sting and Slide share the same charge, strike and recover sequence; only the
                // slide particles differ.
                if (currentAttack.Type == Boss2AttackType.Sting || currentAttack.Type == Boss2AttackType.Slide)
                {
                    EventManager.Instance.PostEvent("Sfx/Boss2/StingAttackCharge", gameObject);
                    stingColorFade.FadeIn(CHARGE_FADE + NORMAL_ATTACK_WAIT);
                    yield return new WaitWhile(IsFading);
                    yield return attackTimer.WaitFor(NORMAL_ATTACK_WAIT);

                    // Slide particles emit only while the strike fade-in runs.
                    if (currentAttack.Type == Boss2AttackType.Slide)
                        slideParticles.SetEmissionEnabled(true);

                    EventManager.Instance.PostEvent("Sfx/Boss2/LegWoosh", gameObject);
                    SetCollisionActive(true);
                    FadeInWithMaxValues(manager.AttackMovement, ATTACK_FADE, currentAttack.AttackAngles());
                    yield return new WaitWhile(IsFading);

                    if (currentAttack.Type == Boss2AttackType.Slide)
                        slideParticles.SetEmissionEnabled(false);
                    // The impact burst is only started if it is not already running.
                    if (!stingParticles.isPlaying)
                        stingParticles.Play();
                    EventManager.Instance.PostEvent("Sfx/Boss2/StingAttack", gameObject);
                    MainCamera.Instance.Shake(1f, 1.5f);
                    yield return attackTimer.WaitFor(POST_ATTACK_WAIT);
                    SetCollisionActive(false);
                    stingColorFade.FadeOut(POST_ATTACK_FADE);
                    // After the impact the leg eases into FinalAngles before the shared FadeOut
                    // below.
                    FadeInWithMaxValues(manager.DefaultMovement, POST_ATTACK_FADE, currentAttack.FinalAngles());
                    yield return new WaitWhile(IsFading);
                }
                else
                {
                    // RocksNear charges the aura under the first segment and RocksFar the one
                    // under the second; the sting aura is kept for the super attack.
                    var chargeAura = chargeAuras[currentAttack.Type == Boss2AttackType.RocksNear ? (0) : (1)];
                    chargeAura.FadeIn(CHARGE_FADE + NORMAL_ATTACK_WAIT);
                    yield return new WaitWhile(IsFading);
                    yield return attackTimer.WaitFor(NORMAL_ATTACK_WAIT);
                    EventManager.Instance.PostEvent("Sfx/Boss2/LegWoosh", gameObject);
                    chargeAura.FadeOut(ATTACK_FADE);
                    FadeInWithMaxValues(manager.AttackMovement, ATTACK_FADE, currentAttack.AttackAngles());
                    yield return new WaitWhile(IsFading);
                    EventManager.Instance.PostEvent("Sfx/Boss2/RockFallAttack", gameObject);

                    // The rock spawner is looked up by the attack's Index written as a string, so
                    // a spawner must be registered under that key.
                    MapedBehaviour<string, FallingRockSpawner>.Get(currentAttack.Index.ToString()).SpawnRocks("Sfx/Boss2/RockFall");
                    MainCamera.Instance.Shake(2.5f, 3f, false);
                    // BounceMovement drives a 0.4-second settle into the final pose after the
                    // rocks drop.
                    FadeInWithMaxValues(manager.BounceMovement, 0.4f, currentAttack.FinalAngles());
                    yield return new WaitWhile(IsFading);
                }

                // Both non-super branches finish by fading back to the rest pose.
                FadeOut(manager.DefaultMovement, FINAL_FADE);
                yield return new WaitWhile(IsFading);
            }

            // Fires only when the whole sequence has run, so currentAttack stays set, and the
            // other leg keeps avoiding it, for the full attack.
            OnAttackComplete();
        }
        public void DamagedAnimation()
        {
            foreach (var varInt in varInterferences)
                varInt.StartInterference();
        }
        /// <summary>
        /// Freezing MinValue only on deactivation keeps the pose an attack starts from; FadeOut
        /// later returns to that frozen pose.
        /// </summary>
        private void SetAngleVarsActive(bool active)
        {
            foreach (var angleVar in angleVars)
                angleVar.Active = active;

            if (!active)
                foreach (var angleFade in angleFades)
                    angleFade.MinValue = angleFade.CurrentValue;
        }
        /// <summary>
        /// Needs at least angleFades.Count values; once DestroyLeg has removed the sting's fade,
        /// only the first two values are used.
        /// </summary>
        private void FadeInWithMaxValues(AnimationCurve curve, float fadeInTime, params float[] values)
        {
            for (int i = 0; i < angleFades.Count; i++)
            {
                var angleFade = angleFades[i];
                angleFade.CustomCurve = curve;
                angleFade.MaxValue = values[i];
                angleFade.FadeIn(fadeInTime);
            }
        }
        private void FadeOut(AnimationCurve curve, float fadeOutTime)
        {
            foreach (var angleFade in angleFades)
            {
                angleFade.CustomCurve = curve;
                angleFade.FadeOut(fadeOutTime);
            }
        }
        /// <summary>
        /// Changes only the targets of fades already in progress, so the strike fade keeps its
        /// timing while it follows the trap.
        /// </summary>
        private void AdjustFadeInMaxValues(float trapPosition)
        {
            var angles = LerpAngles(trapPosition);
            for (int i = 0; i < angleFades.Count; i++)
                angleFades[i].MaxValue = angles[i];
        }
        /// <summary>
        /// Sets each target and jumps straight to it, holding the leg exactly at the trap-driven
        /// pose with no easing.
        /// </summary>
        private void AdjustAngles(float trapPosition)
        {
            var angles = LerpAngles(trapPosition);
            for (int i = 0; i < angleFades.Count; i++)
            {
                angleFades[i].MaxValue = angles[i];
                angleFades[i].SetCurrentValueToMax();
            }
        }
        /// <summary>
        /// Maps the trap position to a blend from AttackAngles to FinalAngles. For example, 1 gives
        /// lerpVal 0 (attack pose), 0.75 gives 0.5 (halfway) and 0.5 gives 1 (final pose).
        /// Mathf.Lerp clamps lerpVal, so positions below 0.5 stay at the final pose.
        /// </summary>
        private float[] LerpAngles(float trapPosition)
        {
            var lerpVal = (1f - trapPosition) / TRAP_LIMIT;
            var angles = new float[LEG_PART_COUNT];
            for (int i = 0; i < LEG_PART_COUNT; i++)
                angles[i] = Mathf.Lerp(currentAttack.AttackAngles()[i], currentAttack.FinalAngles()[i], lerpVal);

            return angles;
        }
        /// <summary>
        /// Uses the last segment fade, which is the sting until DestroyLeg removes it and the
        /// middle segment afterwards.
        /// </summary>
        private bool IsFading()
        {
            return angleFades.LastElement().IsFading();
        }
        /// <summary>
        /// Collision with the sting is switched on and off only by moving its object between the
        /// Enemies and Default layers.
        /// </summary>
        private void SetCollisionActive(bool active)
        {
            stingColorFade.gameObject.layer = (int)(active ? Layer.Enemies : Layer.Default);
        }
        /// <summary>
        /// Turning the switch off also stops the light flicker that FadeInComplete started.
        /// </summary>
        private void SetSwitchActive(bool active)
        {
            switchObject.TriggerEnabled = active;
            if (active)
            {
                switchSpriteColorFade.FadeIn();
                switchLightOpacityFade.FadeIn();
            }
            else
            {
                switchLightOpacityVar.Active = false;
                switchSpriteColorFade.FadeOut();
                switchLightOpacityFade.FadeOut();
            }
        }
        /// <summary>
        /// Called on the surviving leg from the destroyed leg's DestroyLeg, and it reads that
        /// destroyed leg's destroyedAttacks. Only when that leg has exactly one rock attack are
        /// survivor attacks that conflict with its index removed for good.
        /// </summary>
        private void UpdateAttacksToOtherLeg()
        {
            if (ConflictingLeg.destroyedAttacks.Count == 1)
            {
                var refAttack = ConflictingLeg.destroyedAttacks[0];
                var filtered = new List<Boss2AttackPosition>();
                foreach (var attack in normalAttacks)
                    if (!attack.ConflictsWith(refAttack.Index))
                        filtered.Add(attack);

                normalAttacks = filtered;
            }
        }
        public sealed override void OnTriggered()
        {
            DestroyLeg();
        }
        /// <summary>
        /// The Destroyed flag makes repeat calls do nothing. The sting's fade and variation are
        /// removed from the lists so later poses move only two segments, and the sting is
        /// unparented while keeping its world position so it can fall on its own.
        /// </summary>
        public void DestroyLeg(bool instantly = false)
        {
            if (!Destroyed)
            {
                Destroyed = true;
                ConflictingLeg.UpdateAttacksToOtherLeg();

                angleFades.RemoveLastElement().StopFade(true);
                angleVars.RemoveLastElement().Active = false;
                SetSwitchActive(false);
                stingOpacityFade.transform.SetParent(null, true);

                // Instant destruction hides the sting right away and skips the fall, the
                // FallFaster call and the LegDestroyed event.
                if (instantly)
                {
                    deathParticles.SetEmissionEnabled(false);
                    stingOpacityFade.gameObject.SetActive(false);
                }
                else
                {
                    stingOpacityFade.FadeOut();
                    switchSpriteOpacityFade.FadeOut();
                    deathParticles.Play();
                    // The sting slides 20 units straight down from where it was detached.
                    stingMoveTo.MoveToward((Vector2)stingMoveTo.transform.position + new Vector2(0f, -20f));
                    trapManager.FallFaster();
                    OnLegDestroyed();
                    // The death particles sit under the sting's object, so hiding it is deferred
                    // until the fade-out has finished.
                    stingOpacityFade.FadeOutComplete += () => StartCoroutine(OnStingDestroyedFadeOutComplete());
                }
            }
        }
        /// <summary>
        /// Stops new emission and waits one particle start lifetime so the particles already
        /// emitted can finish before the sting object, their parent, is hidden.
        /// </summary>
        private IEnumerator<object> OnStingDestroyedFadeOutComplete()
        {
            deathParticles.SetEmissionEnabled(false);
            var t = CreateTimer(1f);
            yield return t.WaitFor(deathParticles.main.startLifetime.constant);
            stingOpacityFade.gameObject.SetActive(false);
        }
        #region DEBUG
        /// <summary>
        /// Lists both attack pools, for debugging.
        /// </summary>
        public override string ToString()
        {
            return normalAttacks.EasyToString() + " " + destroyedAttacks.EasyToString();
        }
        #endregion
        #endregion
    }
}
