/*
 * Runs a boss fight with LEGS_COUNT legs and a head. Every attack completion from the head or a
 * leg lowers one shared counter, and each fixed step picks the next attack only when that counter
 * is zero and the pause timer is done. Each destroyed leg raises Stage and makes the next round an
 * angry head attack. After the last leg falls, the death sequence plays and the portal appears.
 * Alongside the fight, coroutines drive a cave: Bou opens its gates one by one, OnTriggered closes
 * or reopens them as the player crosses x = 0, and Earthquake hides the cave again once the player
 * is not underground.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;
using Priravia.Timers;
using Fabric;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Other;
using Priravia.Engine.Tools;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Variation;

namespace Priravia.Behaviours.Main
{
    public class Boss2Manager : SingletonMainBehaviourModule<Boss2Manager>
    {
        /// <summary>
        /// Pause after a full attack round ends before the next one may be chosen; started by
        /// OnAttackComplete when the counter reaches zero.
        /// </summary>
        private const float WAIT_TIME = 0.1F;
        /// <summary>
        /// Stagger between the legs of a normal attack: the i-th leg picked waits i times this, so
        /// 0, 0.2 and 0.4 seconds.
        /// </summary>
        private const float NORMAL_ATTACKS_DELAY = 0.2F;
        /// <summary>
        /// Delay after the level starts before Bou's first trip to open the cave.
        /// </summary>
        private const float BOU_START_WAIT_TIME = 5F;
        /// <summary>
        /// Gate spacing while Stage is below 3; from stage 3 on the slow value is used, which also
        /// sets how long the earthquake shake lasts.
        /// </summary>
        private const float FAST_GATE_OPEN_DELAY = 1.2F;
        private const float SLOW_GATE_OPEN_DELAY = 2.5F;
        /// <summary>
        /// Pause after each gate has finished closing, before the next gate is triggered.
        /// </summary>
        private const float GATE_CLOSE_DELAY = 0.25F;
        private const int LEGS_COUNT = 4;
        /// <summary>
        /// A normal attack uses every leg but one, so three legs when there are four.
        /// </summary>
        private const int ATTACKING_LEGS_COUNT = LEGS_COUNT - 1;

        [SerializeField]
        private AnimationCurve defaultMovement;
        [SerializeField]
        private AnimationCurve attackMovement;
        [SerializeField]
        private AnimationCurve bounceMovement;

        /// <summary>
        /// Count of destroyed legs. It is raised by OnLegDestroyed and set directly by InitLayout,
        /// and it also selects which leg super-attacks while the player is underground.
        /// </summary>
        public int Stage { get; private set; }
        /// <summary>
        /// Set in Awake and cleared as soon as the death sequence begins.
        /// </summary>
        public bool LevelRestartAuthorized { get; private set; }
        public AnimationCurve DefaultMovement { get { return defaultMovement; } }
        public AnimationCurve AttackMovement { get {return attackMovement; } }
        public AnimationCurve BounceMovement { get { return bounceMovement; } }
        private Boss2Head head;
        /// <summary>
        /// True from OnLevelStarted until Stage reaches LEGS_COUNT; while false, no new attack is
        /// chosen.
        /// </summary>
        private bool fighting;
        /// <summary>
        /// Keeps Earthquake from starting a second HideCave coroutine while one is still waiting.
        /// </summary>
        private bool hidingCave;
        /// <summary>
        /// Number of parts whose AttackComplete is still awaited; a new round is only chosen at
        /// zero.
        /// </summary>
        private int attacking;
        private Boss2State state;
        private Timer attackTimer;
        private Timer animTimer;
        private Timer gateOpenTimer;
        private Timer gateCloseTimer;
        private List<Boss2Leg> legs = new List<Boss2Leg>();
        private AreaMarker headAttackArea;
        private PositionFade positionFade;
        private MaterialColorFade bossBodyColorFade;
        private MaterialOpacityFade bossBodyOpacityFade;
        private MaterialOpacityFade caveOpacityFade;
        private MaterialOpacityFade bouPowerOpacityFade;
        private OpacityVariation switchLightOpacityVar;
        private SpriteOpacityFade switchLightOpacityFade;
        private List<TranslatingObject> gates = new List<TranslatingObject>();
        private List<RotateInfinite> gears = new List<RotateInfinite>();
        private List<RotateInfinite> particleRings = new List<RotateInfinite>();
        private List<ParticleSystem> deathParticles = new List<ParticleSystem>();
        private List<Boss2Torch> torches = new List<Boss2Torch>();
        /// <summary>
        /// Forces the very first round to be a head attack, whatever the player's position.
        /// </summary>
        private bool firstAttack = true;

        public event GameEngineAction StageComplete;
        private void OnStageComplete()
        {
            if (StageComplete == null) return;
            StageComplete();
        }

        protected override bool StartsActive()
        {
            return true;
        }

        /// <summary>
        /// Head and legs all report to the same OnAttackComplete, so one counter tracks every
        /// attack in flight. Legs are collected in child order, skipping children without Boss2Leg,
        /// so the indices used by SetConflictingLegs and InitLayout follow the hierarchy order.
        /// </summary>
        protected sealed override void Do2_Awake()
        {
            positionFade = GetComponent<PositionFade>();
            bossBodyColorFade = GetComponent<MaterialColorFade>();
            bossBodyOpacityFade = GetComponent<MaterialOpacityFade>();
            head = this.GetChildWithName("Head").GetComponent<Boss2Head>();
            head.AttackComplete += OnAttackComplete;
            Transform legsContainer = this.GetChildWithName("Legs");

            foreach (Transform legTransform in legsContainer)
            {
                Boss2Leg leg = legTransform.GetComponent<Boss2Leg>();
                if (leg == null) continue;
                legs.Add(leg);
                leg.AttackComplete += OnAttackComplete;
                leg.LegDestroyed += OnLegDestroyed;
            }

            RegisterGlobalSound("Sfx/Boss2");

            attackTimer = CreateTimer();
            animTimer = CreateTimer();
            gateOpenTimer = CreateTimer();
            gateCloseTimer = CreateTimer();

            // Pairs leg 0 with leg 3 and leg 1 with leg 2. This needs at least four legs, or the
            // list indexing throws.
            SetConflictingLegs(0, 3);
            SetConflictingLegs(1, 2);
            LevelRestartAuthorized = true;
        }

        public override void Do1_Start()
        {
            // Cave parts are found through mapped area markers here in Start rather than in Awake.
            headAttackArea = MapedBehaviour<string, AreaMarker>.Get("HeadAttackArea");
            AreaMarker caveMechanisms = MapedBehaviour<string, AreaMarker>.Get("CaveMechanisms");
            caveOpacityFade = caveMechanisms.GetChildWithName("CaveFader").GetComponent<MaterialOpacityFade>();
            Transform gatesContainer = caveMechanisms.GetChildWithName("Gates");
            Transform gearsContainer = caveMechanisms.GetChildWithName("Gears");
            Transform particleRingsContainer = caveMechanisms.GetChildWithName("ParticleRings");
            Transform torchesContainer = caveMechanisms.GetChildWithName("Torches");
            Transform switchContainer = caveMechanisms.GetChildWithName("Switch");
            Transform switchLightTransform = switchContainer.GetChildWithTag("LightChild");
            bouPowerOpacityFade = particleRingsContainer.GetComponent<MaterialOpacityFade>();
            switchLightOpacityVar = switchLightTransform.GetComponent<OpacityVariation>();
            switchLightOpacityFade = switchLightTransform.GetComponent<SpriteOpacityFade>();
            // The switch light starts fully transparent and without flicker; its variation is only
            // restarted once a later fade-in completes.
            switchLightOpacityVar.Active = false;
            switchLightOpacityFade.SetCurrentValueToMin();
            switchLightOpacityFade.FadeInComplete += delegate { switchLightOpacityVar.ResetVariationAndActivate(true, true); };

            // Gates keep child order: BouActions opens them first to last, CloseCave closes them
            // last to first, and IsCaveOpened reads the last one.
            foreach (Transform gateTransform in gatesContainer)
            {
                gates.Add(gateTransform.GetComponent<TranslatingObject>());
            }

            foreach (Transform gearTransform in gearsContainer)
            {
                gears.Add(gearTransform.GetComponent<RotateInfinite>());
            }

            foreach (Transform ringTransform in particleRingsContainer)
            {
                particleRings.Add(ringTransform.GetComponent<RotateInfinite>());
            }

            foreach (Transform torchTransform in torchesContainer)
            {
                torches.Add(torchTransform.GetComponent<Boss2Torch>());
            }
        }

        /// <summary>
        /// The link is symmetric, so each leg of a pair points at the other.
        /// </summary>
        private void SetConflictingLegs(int leg1, int leg2)
        {
            legs[leg1].ConflictingLeg = legs[leg2];
            legs[leg2].ConflictingLeg = legs[leg1];
        }
        
        public sealed override void Do1_FixedUpdate()
        {
            // Chooses a round only when fighting, nothing is pending and the pause timer has
            // elapsed. The false argument is passed to IsDone as it stands.
            if (fighting && attacking == 0 && attackTimer.IsDone(false))
            {
                if (state == Boss2State.PlayerUnderground)
                {
                    // Underground, only one leg attacks, so the counter expects a single
                    // completion.
                    attacking = 1;
                    legs[Stage].SuperAttack();
                }
                else
                {
                    bool isAngry = (state == Boss2State.Angry);

                    // An angry state or the first round forces a head attack. Otherwise the 40%
                    // roll and the area check must both pass, or the legs attack instead.
                    if (isAngry || firstAttack || IsPlayerInRangeForHeadAttack())
                    {
                        attacking = 1;
                        head.Attack(isAngry);
                        firstAttack = false;

                        // A head attack uses up the angry state. Outside hardcore mode,
                        // StageComplete fires at this point, not when the leg broke.
                        if (isAngry)
                        {
                            state = Boss2State.Default;
                            if (!GameEngine.Instance.HardcoreMode)
                            {
                                OnStageComplete();
                            }
                        }
                    }
                    else
                    {
                        // Example with four legs: attacking becomes 3, and three legs taken out of
                        // the copy attack with delays 0, 0.2 and 0.4. Each completion lowers the
                        // counter, and the third one restarts the pause timer.
                        attacking = ATTACKING_LEGS_COUNT;
                        // Picks are removed from a copy, so the legs list itself is left
                        // untouched.
                        List<Boss2Leg> activeLegs = new List<Boss2Leg>(legs);
                        for (int i = 0; i < ATTACKING_LEGS_COUNT; i++)
                        {
                            activeLegs.RemoveRandomElement().NormalAttack(i * NORMAL_ATTACKS_DELAY);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resumes at a given stage by destroying legs 0 to stage - 1 with the true flag, e.g.
        /// stage 2 destroys legs 0 and 1.
        /// </summary>
        public void InitLayout(int stage)
        {
            CutsceneSoundsManager.Instance.transform.SetGlobalPosition2D(0F, 15F);
            Stage = stage;
            for (int i = 0; i < Stage; i++)
            {
                legs[i].DestroyLeg(true);
            }
        }

        /// <summary>
        /// Yields wait objects for a caller to step through. The player is hidden while Kora lies
        /// at the player's position and Bou appears 2.5 right and 3 up from it. The boss drops in
        /// from above, turning from black to its normal color. At the end a white fade covers the
        /// swap from Kora back to the player.
        /// </summary>
        public IEnumerable<object> CutsceneScript()
        {
            DialogText dialog = DialogText.Instance;
            MainCamera mainCamera = MainCamera.Instance;
            Kora kora = Layout.CreateGameObject("Prefabs/InGame/Kora").GetComponent<Kora>();
            Player player = Player.FirstPlayer();
            Bou bou = Bou.Instance;
            PauseTimer timer = new PauseTimer(1);
            LayerFader faderB = Layout.CreateGameObject("Prefabs/Basic/LayerFader").GetComponent<LayerFader>();
            faderB.SetLayer("Cutscene Fade B");
            LayerFader faderC = Layout.CreateGameObject("Prefabs/Basic/LayerFader").GetComponent<LayerFader>();
            faderC.SetLayer("Cutscene Fade C");

            SoundListener.Instance.Detach();
            player.gameObject.SetActive(false);

            kora.SetInvisible();
            kora.GoLayingDown();
            kora.SetCollisionActive(false);
            kora.SetPosition(player.transform.position);
            kora.SetLayer("Cutscene Foreground");

            bou.SetInvisible();
            bou.StopMove();
            bou.SetPosition((Vector2)player.transform.position + new Vector2(2.5F, 3F));
            bou.SetCutsceneLayerMode(true);

            // Raising MinValue by 20 on y and jumping there puts the body 20 units higher, and the
            // later FadeIn(5f) moves it over five seconds.
            positionFade.MinValue += new Vector2(0, 20);
            positionFade.SetCurrentValueToMin();

            List<MaterialColorFade> colorFades = new List<MaterialColorFade>()
            {
                bossBodyColorFade,
                head.ColorFade
            };

            foreach (MaterialColorFade fade in colorFades)
            {
                fade.CurrentValue = Color.black;
                // Both body and head start black and fade on a custom curve during the fall; the
                // curve is turned off once the fall ends.
                fade.UseCustomCurve = true;
            }

            dialog.VerticalVarActive = true;

            // Waits one frame before fetching the skip message and hiding the portal.
            yield return new WaitForEndOfFrame();

            DialogText skipMessage = Layout.GetSkipMessage();
            Portal.Portals[0].HideInstantly();
            CutsceneScenery.PrepareFadeIn();
            HiddenScenery.PrepareFadeIn();

            yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);
            EventManager.Instance.PostEvent("Sfx/Cutscene/Boss2Intro", gameObject);
            kora.FadeIn(3);
            yield return timer.WaitFor(2);

            dialog.NaratorSays("Level S 2-H D1", new DialogCoords(mainCamera.GetPosition(0.05F, 0.8F), 0.5F, 0F), new DialogParams(true, null, 3f, 1f, 1f));
            yield return new WaitWhile(kora.IsFading);

            kora.GoSitting();
            yield return new WaitUntil(kora.IsSitting);
            CutsceneScenery.FadeIn(2);
            bou.FadeIn(2);

            yield return timer.WaitFor(0.5f);

            kora.GoLookingUp();
            yield return new WaitUntil(kora.IsLookingUp);
            kora.GoIdle();
            yield return new WaitUntil(kora.IsIdle);

            yield return timer.WaitFor(0.5f);

            GameEngine.Instance.CurrentAmbiance = "Ambiance/World2/Amb4";
            // Layer B fades out first and layer C only after it, so the two layers are revealed in
            // turn.
            faderB.FadeOutLayer(1.5f);
            yield return new WaitWhile(faderB.IsFading);
            HiddenScenery.FadeIn(2);
            faderC.FadeOutLayer(1.5f);
            yield return new WaitWhile(faderC.IsFading);

            // Once both fades are done, actors go back to their normal layers so the fight draws
            // them normally.
            CutsceneScenery.ResetToNormalLayer();
            kora.SetLayer("Actors");
            bou.SetCutsceneLayerMode(false);
            yield return timer.WaitFor(1f);

            EventManager.Instance.PostEvent("Sfx/Boss2/RockFall", gameObject);
            positionFade.FadeIn(5f);
            mainCamera.Shake(1f, 1f);
            bou.FollowPlayer();
            yield return timer.WaitFor(0.5f);

            EventManager.Instance.PostEvent("Sfx/Boss2/Arrival", gameObject);
            yield return timer.WaitFor(1.5f);

            mainCamera.Shake(1f, 2f);
            yield return timer.WaitFor(0.75f);
            foreach (MaterialColorFade fade in colorFades)
            {
                fade.FadeOut(3);
            }
            yield return timer.WaitFor(0.75f);

            mainCamera.Shake(1f, 2f);
            // The scream starts only after the body has finished moving into place.
            yield return new WaitWhile(positionFade.IsFading);

            foreach (MaterialColorFade fade in colorFades)
            {
                fade.UseCustomCurve = false;
            }

            mainCamera.Shake(1f, 3f);
            head.Scream();

            EventManager.Instance.PostEvent("Sfx/Boss2/RockFall", EventAction.StopSound, gameObject);
            EventManager.Instance.PostEvent("Sfx/Boss2/Scream", gameObject);
            yield return timer.WaitFor(0.75f);

            skipMessage.FadeOut(0.5F);
            // The white fade hides the removal of Kora and the return of the player and sound
            // listener.
            faderB.SetColorToWhite();
            faderB.FadeInLayer(1.5f);
            yield return new WaitWhile(faderB.IsFading);

            Destroy(kora.gameObject);
            player.gameObject.SetActive(true);
            SoundListener.Instance.AttachTo(player.transform);
            head.StopScreaming();
            yield return timer.WaitFor(1f);
            faderB.FadeOutLayer(1.5f);
            yield return new WaitWhile(faderB.IsFading);
        }

        /// <summary>
        /// After a restart, waits one frame and then hides the portal again.
        /// </summary>
        public IEnumerable<object> OnLayoutRestarted()
        {
            yield return new WaitForEndOfFrame();
            Portal.Portals[0].HideInstantly();
        }

        /// <summary>
        /// Starts the attack loop and schedules Bou's first cave opening after BOU_START_WAIT_TIME.
        /// </summary>
        public void OnLevelStarted()
        {
            fighting = true;
            StartCoroutine(BouActions(BOU_START_WAIT_TIME));
            GameEngine.Instance.CurrentAmbiance = null;
            GameEngine.Instance.CurrentMusic = "Music/World2/Zik3";
        }

        /// <summary>
        /// Example: after a leg round, attacking goes 3, 2, 1, 0, and only the last call starts the
        /// WAIT_TIME pause. A call at zero leaves the counter at zero, logs an error and starts the
        /// timer again.
        /// </summary>
        private void OnAttackComplete()
        {
            if (attacking > 0) attacking--;
            else UnityEngine.Debug.LogError("Something went wrong with attack count!");
            if (attacking == 0)
            {
                attackTimer.Start(WAIT_TIME);
            }
        }

        /// <summary>
        /// Example: Stage going from 3 to 4 reaches LEGS_COUNT and ends the fight; any lower value
        /// makes the boss angry instead.
        /// </summary>
        private void OnLegDestroyed()
        {
            Stage++;
            if (Stage >= LEGS_COUNT) fighting = false;
            else state = Boss2State.Angry;
            DamagedAnimation();
            EventManager.Instance.PostEvent("Sfx/Boss2/LegDestroyed", gameObject);
        }

        private void DamagedAnimation()
        {
            head.DamagedAnimation();
            foreach (Boss2Leg leg in legs)
            {
                leg.DamagedAnimation();
            }

            // The death sequence starts only after the damage animations have been started.
            if (!fighting) StartCoroutine(OnBossDefeated());
        }

        /// <summary>
        /// Particles play while the body fades out, emission then stops, and the sequence waits one
        /// start lifetime of the first system, read as a constant, before stopping them. The head
        /// then falls, the camera shakes and the portal shows.
        /// </summary>
        private IEnumerator<object> OnBossDefeated()
        {
            GameEngine.Instance.CurrentMusic = null;
            EventManager.Instance.PostEvent("Sfx/Boss2/Death", gameObject);
            LevelRestartAuthorized = false;
            head.Scream();
            deathParticles = this.GetAllChildrenComponentsWithTag<ParticleSystem>("DeathParticles");
            RegisterParticleSystems(deathParticles);

            foreach (ParticleSystem particles in deathParticles)
            {
                particles.Play();
            }

            bossBodyOpacityFade.FadeOut();
            yield return new WaitWhile(bossBodyOpacityFade.IsFading);

            foreach (ParticleSystem particles in deathParticles)
            {
                particles.SetEmissionEnabled(false, false);
            }

            // Assumes the first death particle system uses a constant start lifetime.
            yield return animTimer.WaitFor(deathParticles[0].main.startLifetime.constant);

            foreach (ParticleSystem particles in deathParticles)
            {
                particles.Stop();
            }

            yield return animTimer.WaitFor(0.15f);
            head.Fall();
            yield return new WaitWhile(head.IsFading);
            EventManager.Instance.PostEvent("Sfx/Boss2/HeadFall", gameObject);
            MainCamera.Instance.Shake(1f, 2f);
            yield return animTimer.WaitFor(0.5f);
            Portal.Portals[0].Show();
        }

        /// <summary>
        /// Waits the given time and then until the cave fader rests at its maximum. Bou speaks only
        /// at stage 0, walks to (-39, -5.5) and powers the mechanism. Each gate then gets a delay,
        /// is triggered and is waited on until it stops moving. Finally the torches and switch
        /// light come on, and the cave fader and Bou's power glow fade out.
        /// </summary>
        private IEnumerator<object> BouActions(float waitTime)
        {
            yield return gateOpenTimer.WaitFor(waitTime);
            yield return new WaitUntil(IsCaveHiden);

            if (Stage == 0)
            {
                DialogText.Instance.BouSays("Level S 2-H D2", DialogPosition.SafeGet(0), new BouDialogParams(true, "Sfx/Cutscene/BouTalk", 3f, 0.5f, 0.5f));
            }

            Bou bou = Bou.Instance;
            bou.MoveToward(new Vector2(-39f, -5.5F));
            yield return new WaitWhile(bou.IsMoving);

            bou.TurnRight();
            bouPowerOpacityFade.FadeIn();

            foreach (RotateInfinite ring in particleRings)
            {
                ring.StartRotate();
            }

            foreach (RotateInfinite gear in gears)
            {
                gear.InvertRotation();
                gear.StartRotate();
            }

            EventManager.Instance.PostEvent("Sfx/Boss2/Gears", bouPowerOpacityFade.gameObject);

            // Example: Stage 0, 1 or 2 uses 1.2 seconds per gate; Stage 3 uses 2.5.
            float gateOpenDelay = (Stage < 3) ? FAST_GATE_OPEN_DELAY : SLOW_GATE_OPEN_DELAY;
            foreach (TranslatingObject gate in gates)
            {
                yield return gateOpenTimer.WaitFor(gateOpenDelay);
                gate.OnTriggered();
                yield return new WaitWhile(gate.MoveTo.IsMoving);
            }

            foreach (RotateInfinite ring in particleRings)
            {
                ring.StopRotate();
            }

            foreach (RotateInfinite gear in gears)
            {
                gear.StopRotate();
            }

            foreach (Boss2Torch torch in torches)
            {
                torch.FadeIn();
            }

            EventManager.Instance.PostEvent("Sfx/Boss2/Gears", EventAction.StopSound, bouPowerOpacityFade.gameObject);
            EventManager.Instance.PostEvent("Sfx/Boss2/TorchesOn", gameObject);
            switchLightOpacityFade.FadeIn();
            caveOpacityFade.FadeOut();
            bouPowerOpacityFade.FadeOut();
            bou.FollowPlayer();
        }

        /// <summary>
        /// Waits for the last gate to finish opening, so closing never starts while gates are still
        /// opening. Gates close in reverse order, each awaited, with GATE_CLOSE_DELAY after each
        /// one.
        /// </summary>
        private IEnumerator<object> CloseCave()
        {
            yield return new WaitUntil(IsCaveOpened);
            EventManager.Instance.PostEvent("Sfx/Boss2/Gears", bouPowerOpacityFade.gameObject);
            foreach (RotateInfinite gear in gears)
            {
                // Gears were inverted for opening, so inverting again turns them the other way for
                // closing.
                gear.InvertRotation();
                gear.StartRotate();
            }

            for (int i = gates.Count - 1; i >= 0; i--)
            {
                TranslatingObject gate = gates[i];
                gate.OnTriggered();
                yield return new WaitWhile(gate.MoveTo.IsMoving);
                yield return gateCloseTimer.WaitFor(GATE_CLOSE_DELAY);
            }

            foreach (RotateInfinite gear in gears)
            {
                gear.StopRotate();
            }
            EventManager.Instance.PostEvent("Sfx/Boss2/Gears", EventAction.StopSound, bouPowerOpacityFade.gameObject);
        }

        /// <summary>
        /// Waits until the player is no longer underground, then turns off the torches and switch
        /// light and fades the cave fader in. Clearing hidingCave lets a later earthquake start
        /// another hide.
        /// </summary>
        private IEnumerator<object> HideCave()
        {
            yield return new WaitUntil(CanHideCave);
            foreach (Boss2Torch torch in torches)
            {
                torch.FadeOut();
            }

            switchLightOpacityVar.Active = false;
            switchLightOpacityFade.FadeOut();
            caveOpacityFade.FadeIn();
            hidingCave = false;
        }

        private bool CanHideCave()
        {
            return state != Boss2State.PlayerUnderground;
        }

        /// <summary>
        /// The last gate opens last, so once it has moved and stopped, every gate is open.
        /// </summary>
        private bool IsCaveOpened()
        {
            TranslatingObject lastGate = gates.LastElement();
            return lastGate.Moved && !lastGate.Moving;
        }

        private bool IsCaveClosed()
        {
            TranslatingObject firstGate = gates.FirstElement();
            return !firstGate.Moved && !firstGate.Moving;
        }

        /// <summary>
        /// Fading the cave fader in is what hides the cave, so "hidden" means it is idle at
        /// MaxValue.
        /// </summary>
        private bool IsCaveHiden()
        {
            return !caveOpacityFade.IsFading() && caveOpacityFade.CurrentValue == caveOpacityFade.MaxValue;
        }

        /// <summary>
        /// Rocks always come from the spawner mapped as "0". Only the first of several quick
        /// earthquakes starts HideCave.
        /// </summary>
        public void Earthquake()
        {
            MapedBehaviour<string, FallingRockSpawner>.Get("0").SpawnRocks("Sfx/Boss2/RockFall");
            MainCamera.Instance.Shake(SLOW_GATE_OPEN_DELAY, 4f);

            if (!hidingCave)
            {
                hidingCave = true;
                StartCoroutine(HideCave());
            }
        }

        /// <summary>
        /// A player x above 0 counts as underground. The switch happens only from Default, so an
        /// angry boss keeps its state. Returning to x of 0 or less from underground reopens the
        /// cave through BouActions with no wait.
        /// </summary>
        public sealed override void OnTriggered()
        {
            if (Player.FirstPlayer().transform.position.x > 0F)
            {
                if (state == Boss2State.Default)
                {
                    state = Boss2State.PlayerUnderground;
                    StartCoroutine(CloseCave());
                }
            }
            else if (state == Boss2State.PlayerUnderground)
            {
                state = Boss2State.Default;
                StartCoroutine(BouActions(0));
            }
        }

        /// <summary>
        /// The 40% roll runs first, and the area check only runs when the roll passes.
        /// </summary>
        private bool IsPlayerInRangeForHeadAttack()
        {
            return (UnityEngine.Random.Range(0F, 1F) < 0.4F) && headAttackArea.Contains(Player.FirstPlayer());
        }
    }
}
