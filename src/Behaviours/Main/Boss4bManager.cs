/*
 * Runs a boss encounter. Do2_Awake collects the body, its spawn point, the orb target position and
 * the pattern orbs, and sets attacks per pool from difficulty. InitLayout drops orbs for pools
 * already cleared. CutsceneScript plays an intro only from stage 0, and OnCutsceneComplete shows
 * the orbs and starts the shared timer. OnLevelStarted launches FightScript, which for each attack
 * takes the last orb, makes the body cast and vanish while AttackPatternManager runs pattern
 * (Stage, attackNo), then brings it back. After each pool Stage rises and StageComplete fires; at
 * the end the boss leaves, PortalReached fires and the ending layout loads.
 */
using Priravia.Behaviours.AttackPatterns;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using static Priravia.Engine.Platforms.Achievement;
using Priravia.Engine.Tools;
using Priravia.Timers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Priravia.Behaviours.Main
{
    public class Boss4bManager : SingletonMainBehaviourModule<Boss4bManager>
    {
        // test behaviour
        private enum TestDifficulty { Auto, Normal, Hardcore }
        /// <summary>
        /// Every test field below is honoured only when Application.isEditor is true.
        /// </summary>
        private enum TestType { Normal, TestAttackPattern }
        [Header("Test (Editor Only)")]
        [SerializeField, Range(0, 3)] private int testStage = 0;
        [SerializeField] private TestDifficulty testDifficulty = TestDifficulty.Auto;
        [SerializeField] private TestType testMode = TestType.Normal;
        /// <summary>
        /// Pool and pattern indices are used only in TestAttackPattern mode, where the fight is
        /// skipped and that single pattern is run.
        /// </summary>
        [SerializeField] private int patternPoolIndex = 0;
        [SerializeField] private int patternIndex = 0;

        // attack pools settings
        private const int ATTACK_POOL_COUNT = 3;
        private const int ATTACKS_PER_POOL_NORMAL = 2;
        private const int ATTACKS_PER_POOL_HARD = 3;

        // general attack timings
        private const float SHOW_ORBS_DELAY = 1f;
        private const float MIN_ORBS_SHOW_TIME_NORMAL = 2.5f;
        /// <summary>
        /// FIRST is used after the intro on a first run and RESTART after a layout restart; NORMAL
        /// is used between attacks.
        /// </summary>
        private const float MIN_ORBS_SHOW_TIME_FIRST = 5f;
        private const float MIN_ORBS_SHOW_TIME_RESTART = 2f;
        private const float ORB_MOVE_TIME = 1.5f;
        private const float CAST_TIME = 2.5f;
        private const float ORB_ACTIVATION_TIME = 4.5f;
        private const float BOSS_MOVE_TIME = 5f;

        // dialogs settings
        private const float FAST_DIALOG_FADE = 0.5f;
        private const float SLOW_DIALOG_FADE = 2.5f;
        private const float DELAY_BEFORE_NEXT_DIALOG = 1.5f;
        private const float DELAY_BEFORE_ANGRY = 2.5f;
        private const float AMBIENT_FADE_TIME = 1f;

        // cutscene dialogs
        private const int DIALOG_COUNT = 5;
        private const int LAST_DIALOG = 4;

        // utility references
        private Boss4bBody body;
        /// <summary>
        /// Kept in the orb parent's local space because Boss4bPatternOrb.MoveTo takes a local
        /// position.
        /// </summary>
        private Vector2 orbFinalPosition;
        private Vector2 badSpawnPosition;
        private List<Boss4bPatternOrb> patternOrbs = new List<Boss4bPatternOrb>();
        /// <summary>
        /// A single timer backs every wait in this class, so those waits always run one after
        /// another.
        /// </summary>
        private Timer timer;
        private int attacksPerPool;
        /// <summary>
        /// Copy of the starting stage, since Stage rises during the fight; it is used for the
        /// achievement check.
        /// </summary>
        private int startStageSave;

        // stage tracker
        public int Stage { get; private set; }
        /// <summary>
        /// True from Do2_Awake until the final attack ends or the fight reaches its ending.
        /// </summary>
        public bool LevelRestartAuthorized { get; private set; }
        
        // events
        public event GameEngineAction StageComplete;
        public event GameEngineAction PortalReached;

        private void OnStageComplete()
        {
            // Returns early so raising the event with no subscribers does not invoke a null
            // delegate.
            if (StageComplete == null) return;
            StageComplete();
        }

        private void OnPortalReached()
        {
            if (PortalReached == null) return;
            PortalReached();
        }
        



        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do2_Awake()
        {
            // get references
            body = GetComponent<Transform>().GetChildWithName("BadBody").GetComponent<Boss4bBody>();
            badSpawnPosition = GetComponent<Transform>().GetChildWithName("BadSpawnPosition").position;
            Transform orbParent = GetComponent<Transform>().GetChildWithName("PatternOrbs");
            // InverseTransformPoint turns the marker's world position into a position relative to
            // the orb parent.
            orbFinalPosition = (Vector2)orbParent.InverseTransformPoint(GetComponent<Transform>().GetChildWithName("PatternOrbsFinalPosition").position);
            // Child order under the orb parent sets list order, and attacks consume orbs from the
            // end of the list.
            foreach (Transform child in orbParent)
            {
                patternOrbs.Add(child.GetComponent<Boss4bPatternOrb>());
            }

            // set attack per pools depending on difficulty
            if (Application.isEditor && testDifficulty != TestDifficulty.Auto)
            {
                attacksPerPool = (testDifficulty == TestDifficulty.Hardcore ? ATTACKS_PER_POOL_HARD : ATTACKS_PER_POOL_NORMAL);
            }
            else if (Singleton<GameEngine>.Instance.HardcoreMode)
            {
                attacksPerPool = ATTACKS_PER_POOL_HARD;
            }
            else
            {
                attacksPerPool = ATTACKS_PER_POOL_NORMAL;
            }

            // register sounds
            RegisterGlobalSound("Sfx/Boss4b");

            // create unique timer
            timer = CreateTimer(SHOW_ORBS_DELAY);

            // authorize restart
            LevelRestartAuthorized = true;
        }

        public void InitLayout(int stage)
        {
            if (Application.isEditor && testStage > stage)
            {
                Stage = testStage;
            }
            else
            {
                Stage = stage;
            }

            startStageSave = Stage;

            // remove attacks based on the stage we start from
            int firstAttackInPool = (ATTACK_POOL_COUNT - Stage) * attacksPerPool;

            if (firstAttackInPool < patternOrbs.Count)
            {
                patternOrbs.RemoveRange(firstAttackInPool, patternOrbs.Count - firstAttackInPool);
            }
        }




        /// <summary>
        /// Yields nothing when Stage is not 0, so the intro plays only on a fresh start.
        /// </summary>
        public IEnumerable<object> CutsceneScript()
        {
            if (Stage == 0)
            {
                // cutscene fader
                LayerFader faderB = Layout.CreateGameObject("Prefabs/Basic/LayerFader").GetComponent<LayerFader>();
                faderB.SetLayer("Cutscene Fade B");

                // animation kora
                Kora kora = Layout.CreateGameObject("Prefabs/InGame/Kora").GetComponent<Kora>();
                kora.SetInvisible();
                kora.GoFloating();
                kora.SetCollisionActive(false);
                kora.SetPosition(BouPosition.SafeGet(0));
                kora.SetScale(3.7f); // try to match entity size
                kora.AffectedByLight = true;
                kora.SetLayer("Cutscene Foreground");

                // dialogs
                DialogText[] dialogTexts = new DialogText[DIALOG_COUNT];
                for (int i = 0; i < DIALOG_COUNT; i++)
                {
                    dialogTexts[i] = Layout.CreateDialogText();
                    dialogTexts[i].VerticalVarActive = true;
                }

                // Waits one frame before changing lighting and placing the boss.
                yield return new WaitForEndOfFrame();

                // deal with visuals now that layout is visible
                SingletonBehaviour<AmbientLight>.Instance.FadeToShadow(0f);

                // save for arrival
                Vector2 startPos = (Vector2)body.transform.localPosition;

                // init dark boss position
                body.SetPosition(badSpawnPosition);
                // A zero-length fade hides the body at once while it waits off at the spawn point.
                body.FadeOut(0f);

                // wait until it's visible
                yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

                // skip message
                DialogText skipMessage = Layout.GetSkipMessage();

                // start music
                this.PlaySound("Sfx/Cutscene/Boss4bIntro"); // sound will keep playing if skip

                // show kora
                kora.VerticalVar.Magnitude = 0.1f;
                kora.VerticalVar.Period = 2.5f;
                kora.VerticalVar.ResetVariationAndActivate(true, true);
                kora.FadeIn(FAST_DIALOG_FADE * 4);
                yield return new WaitWhile(kora.IsFading);

                // show dialogs
                for (int i = 0; i < LAST_DIALOG; i++)
                {
                    yield return timer.WaitFor(DELAY_BEFORE_NEXT_DIALOG);
                    // Shows lines D1 to D4 at dialog positions 1 to 4, one every
                    // DELAY_BEFORE_NEXT_DIALOG seconds.
                    dialogTexts[i].CustomMessage("Level S 4-G D" + (i + 1), DialogPosition.SafeGet(i + 1), new DialogParams(true, null, -1f, FAST_DIALOG_FADE, FAST_DIALOG_FADE));
                }

                // last one is angry
                yield return timer.WaitFor(DELAY_BEFORE_ANGRY);
                this.PlaySound("Sfx/Boss4b/KoraAngry");

                // kora goes angry
                kora.GoAngry();

                // ambient
                SingletonBehaviour<AmbientLight>.Instance.FadeToNormal(1f);

                yield return timer.WaitFor(1f);

                // hide last dialogs
                for (int i = 0; i < LAST_DIALOG; i++)
                {
                    dialogTexts[i].FadeOut(FAST_DIALOG_FADE);
                }

                // shake camera
                SingletonBehaviour<MainCamera>.Instance.Shake(3.5f, 1.5f, false);

                // show last one & worldmap
                dialogTexts[LAST_DIALOG].CustomMessage("Level S 4-G D" + DIALOG_COUNT, DialogPosition.SafeGet(DIALOG_COUNT), new DialogParams(true, null, -1f, FAST_DIALOG_FADE, FAST_DIALOG_FADE));

                // hide cutscene stuff
                yield return timer.WaitFor(1f);
                dialogTexts[LAST_DIALOG].FadeOut(SLOW_DIALOG_FADE);
                kora.FadeOut(SLOW_DIALOG_FADE);
                yield return new WaitWhile(kora.IsFading);

                // enter fight
                Singleton<GameEngine>.Instance.CurrentAmbiance = "Ambiance/World4/Amb5";
                faderB.FadeOutLayer(1f);
                yield return new WaitWhile(faderB.IsFading);

                this.PlaySound("Sfx/Boss4b/Arrival");

                // Fades in and travels over the same BOSS_MOVE_TIME, and the wait tracks only the
                // travel.
                body.FadeIn(BOSS_MOVE_TIME);
                body.MoveTo(startPos, BOSS_MOVE_TIME);
                yield return new WaitWhile(body.IsMoving);

                skipMessage.FadeOut(FAST_DIALOG_FADE);
                yield return timer.WaitFor(1f);
            }
        }

        public IEnumerable<object> OnLayoutRestarted()
        {
            yield return new WaitForEndOfFrame();
        }

        public void OnCutsceneComplete()
        {
            ShowOrbs();
            // The fight waits on timer.IsDone, so this sets the minimum time the orbs are shown
            // before the first attack.
            timer.Start(Singleton<GameEngine>.Instance.LayoutRestarted ? MIN_ORBS_SHOW_TIME_RESTART : MIN_ORBS_SHOW_TIME_FIRST);
        }

        public void OnLevelStarted()
        {
            // change music
            Singleton<GameEngine>.Instance.CurrentAmbiance = null;
            Singleton<GameEngine>.Instance.CurrentMusic = "Music/World4/Zik4";

            // pattern debug mode
            if (Application.isEditor && testMode != TestType.Normal)
            {
                if (testMode == TestType.TestAttackPattern)
                {
                    // Test mode hides the body and orbs and runs one pattern instead of
                    // FightScript.
                    body.FadeOut();
                    HideOrbs();
                    SingletonBehaviour<AttackPatternManager>.Instance.ActivatePatternFromPool(patternPoolIndex, patternIndex);
                    return;
                }
            }

            // start fight
            StartCoroutine(FightScript());
        }



        private IEnumerator<object> FightScript()
        {
            DialogText dialog = DialogText.Instance;
            dialog.VerticalVarActive = true;
            
            // fight sequence
            if (Stage < ATTACK_POOL_COUNT)
            {
                // wait for "show" timer
                yield return new WaitUntil(timer.IsDone);

                while (Stage < ATTACK_POOL_COUNT)
                {
                    // run for each attack
                    for (int attackNo = 0; attackNo < attacksPerPool; attackNo++)
                    {
                        // take last orb
                        Boss4bPatternOrb chosenOrb = patternOrbs.RemoveLastElement<Boss4bPatternOrb>();

                        // pick
                        HideOrbs();
                        this.PlaySound("Sfx/Boss4b/ChooseOrb");
                        chosenOrb.MoveTo(orbFinalPosition, ORB_MOVE_TIME);
                        yield return new WaitWhile(chosenOrb.IsMoving);

                        // cast it
                        this.PlaySound("Sfx/Boss4b/CastSpell");
                        body.CastingSpell = true;
                        // Waits on the left arm's raise, which is what IsMovingArms reports.
                        yield return new WaitWhile(body.IsMovingArms);

                        // activate it
                        this.PlaySound("Sfx/Boss4b/ActivateOrb");
                        chosenOrb.Activate(ORB_ACTIVATION_TIME);
                        // Continues after CAST_TIME (2.5 s) while the orb's activation particles
                        // run for ORB_ACTIVATION_TIME (4.5 s).
                        yield return timer.WaitFor(CAST_TIME);

                        // spell time !
                        this.PlaySound("Sfx/Boss4b/Disappear");
                        body.CastingSpell = false;
                        body.FadeOut();
                        // The pattern is picked by pool index Stage and attack number, not by
                        // which orb was taken.
                        SingletonBehaviour<AttackPatternManager>.Instance.ActivatePatternFromPool(Stage, attackNo);

                        // fix to handle a rare bug where orb trap sound continue afterwards
                        yield return timer.WaitFor(2f);
                        this.StopSound("Sfx/Boss4b/ActivateOrb");

                        // wait until no attack patterns are left active
                        yield return new WaitWhile(SingletonBehaviour<AttackPatternManager>.Instance.HasActivePattern);

                        // boss leaves
                        if (!patternOrbs.Any())
                        {
                            // stop music & forbid manual game restart
                            Singleton<GameEngine>.Instance.CurrentMusic = null;
                            LevelRestartAuthorized = false;
                            
                            // prepar boss leave
                            this.PlaySound("Sfx/Boss4b/Leave");
                        }
                        else
                        {
                            // normal sound
                            this.PlaySound("Sfx/Boss4b/Appear");
                        }

                        // reanimate boss
                        body.FadeIn();
                        yield return timer.WaitFor(SHOW_ORBS_DELAY); // so that last black star attack doesn't start too fast
                        ShowOrbs();

                        // ensure a minimum show time before next attack (and prevent quickkill win !)
                        yield return timer.WaitFor(MIN_ORBS_SHOW_TIME_NORMAL);
                        // Waits once more, after the show time, until no pattern is active before
                        // the next orb is picked.
                        yield return new WaitWhile(SingletonBehaviour<AttackPatternManager>.Instance.HasActivePattern);
                    }

                    // After a full pool Stage rises; for example, finishing pool 0 shows the
                    // narrator key with "4-G D1" and the difficulty string.
                    Stage++;
                    OnStageComplete();
                    
                    // show stage 1,2,3 dialog
                    dialog.NaratorSays("Level S " + Singleton<GameEngine>.Instance.DifficultyString + " 4-G D" + Stage, DialogPosition.SafeGet(0), new DialogParams(true, null, 2f, 0.5f, 0.5f));
                    yield return dialog.WaitUntilNextDialog();
                }
            }

            // stop music
            Singleton<GameEngine>.Instance.CurrentMusic = null;
            LevelRestartAuthorized = false;

            // disappear
            body.FadeOut(BOSS_MOVE_TIME);
            body.MoveTo(badSpawnPosition, BOSS_MOVE_TIME);
            yield return new WaitWhile(body.IsMoving);

            // sun come
            Singleton<GameEngine>.Instance.InGameCutscene = true;
            OnPortalReached();
            
            // unlock achievement
            if (Singleton<GameEngine>.Instance.HardcoreMode && startStageSave == 0)
            {
                PraiseTheSun.Unlock();
            }

            // leave
            Singleton<GameEngine>.Instance.GoToLayout(Singleton<GameEngine>.Instance.layoutEndingS);
        }

        private void ShowOrbs()
        {
            // make appear
            if (patternOrbs.Count > 0)
            {
                for (int i = 0; i < patternOrbs.Count; i++)
                {
                    // Each orb receives its index and the count so the orbs spread their idle
                    // phases.
                    patternOrbs[i].StartAnimation(i, patternOrbs.Count);
                }

                this.PlaySound("Sfx/Boss4b/OrbsAppear");
                this.PlaySound("Sfx/Boss4b/OrbsMove");
            }
        }

        /// <summary>
        /// Stops the idle motion of every orb still in the list; each orb keeps drifting until its
        /// particles have died out.
        /// </summary>
        private void HideOrbs()
        {
            foreach (Boss4bPatternOrb orb in patternOrbs)
            {
                orb.StopAnimation();
            }
            this.StopSound("Sfx/Boss4b/OrbsMove");
        }
       


    }
}
