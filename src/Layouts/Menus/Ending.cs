/*
 * A base for ending screens. A coroutine plays a narrated intro, fades Kora in while the camera
 * scrolls through the credits, then shows closing narration and a fading end title before going to
 * level selection. Subclasses hook in at set points: InitScript before the fade-in, StartScript
 * after it, InitCredits and Do1_UpdateCredits during the scroll, EndScript1 and EndScript2 around
 * the last narration, and Do2_OnLayoutEnd on teardown. The credits flag ties Update, the input
 * handlers and the script together. While it is set, holding jump speeds up the camera; otherwise
 * jump advances the dialog.
 */
using System.Collections.Generic;
using Fabric;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Control;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using Priravia.Timers;
using UnityEngine;

namespace Priravia.Layouts.Menus
{
    public abstract class Ending : MenuLayout
    {
        /// <summary>
        /// Subclasses use this timer for their WaitFor pauses.
        /// </summary>
        protected readonly Timer timer = new NormalTimer(1);
        
        protected Ending(string name) : base(name)
        {
        }

        private const float SPEED_MULTIPLIER = 8;
        protected const float CHARACTERS_FADE_IN_TIME = 3; 
        protected const float THE_END_FADE = 2; 
        
        /// <summary>
        /// True only while the credits scroll is running. Update and JumpPressed branch on it.
        /// </summary>
        private bool credits;
        private bool fastCamera;
        /// <summary>
        /// The normal camera speed. FastCamera multiplies it by 8 while jump is held, so 3 becomes
        /// 24, and restores it afterwards.
        /// </summary>
        private float cameraMoveSpeed;
        /// <summary>
        /// Kora's original sway magnitudes. Update scales these each frame and never reads back the
        /// values it has written.
        /// </summary>
        private float koraHorizontalMagnitude;
        private float koraVerticalMagnitude;
        private Vector2 cameraStartPos;
        private Vector2 cameraEndPos;
        
        protected sealed override void Do1_InitLayout()
        {
            credits = false;
            fastCamera = false;
            
            Layout.CreateDialogText();
            
            OptionsData.Settings.SfxVolume.CanBeActive = false;
            
            MainCamera mainCamera = MainCamera.Instance;
            
            // This has to be read before FastCamera changes MaxSpeed; otherwise a boosted speed
            // would be stored as the normal one.
            cameraMoveSpeed = mainCamera.MoveTo.MaxSpeed;
            
            cameraStartPos = MapedBehaviour<string, AreaMarker>.Get("CameraStart").transform.position;
            cameraEndPos = MapedSingletonBehaviour<int, CameraTarget>.Instance.transform.position;
            mainCamera.transform.SetGlobalPosition2D(cameraStartPos);

            Kora = mainCamera.GetChildWithName("Kora").GetComponent<Kora>();
            koraHorizontalMagnitude = Kora.SuperHorizontalVar.Magnitude;
            koraVerticalMagnitude = Kora.SuperVerticalVar.Magnitude;
            
            mainCamera.StartCoroutine(Script());
        }

        protected sealed override void Do1_OnLayoutEnd()
        {
            EventManager.Instance.PostEvent("Sfx", EventAction.StopAll);
            OptionsData.Settings.SfxVolume.CanBeActive = true;
            Kora = null;
            Do2_OnLayoutEnd();
        }
        
        protected virtual void Do2_OnLayoutEnd()
        {
            
        }

        /// <summary>
        /// The setter acts only when the value changes, so Update can assign it every frame without
        /// rewriting MaxSpeed each time.
        /// </summary>
        private bool FastCamera
        {
            get { return fastCamera; }
            set
            {
                if (fastCamera != value)
                {
                    fastCamera = value;
                    float defaultSpeed = cameraMoveSpeed;
                    MainCamera.Instance.MoveTo.MaxSpeed = fastCamera ? defaultSpeed * SPEED_MULTIPLIER : defaultSpeed;
                }
            }
        }
        
        protected virtual void Do1_SetFastCamera()
        {
        }

        protected Kora Kora { get; private set; }
        
        private IEnumerator<object> Script()
        {
            MainCamera mainCamera = MainCamera.Instance;
            DialogText dialog = DialogText.Instance;
            
            Kora.SetInvisible();
            Kora.GoDefault();
            Kora.SetLayer("Effects", 100);
            
            SpriteOpacityFade theEndFade = MapedBehaviour<string, AreaMarker>.Get("EndingScene").transform
                .GetChildWithName("Content")
                .GetChildWithName("TheEnd")
                .GetComponent<SpriteOpacityFade>();
            // The end title starts fully transparent so it can fade in at the close.
            theEndFade.SetCurrentValueToMin();
            
            InitScript();

            yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

            // Each subclass instruction is yielded one by one, so its waits pause this coroutine.
            foreach (object instruction in StartScript())
            {
                yield return instruction;
            }

            dialog.NaratorSays(string.Format("Ending {0} D2", GameEngine.Instance.DifficultyString),
                new DialogCoords(MainCamera.Instance.GetPosition(), 0.5f, 0.5f, null, Color.white, null, 10),
                new DialogParams(true, null, 2f, 1.5f, 1.5f));
            
            yield return dialog.WaitUntilNextDialog();

            Kora.FadeIn(CHARACTERS_FADE_IN_TIME);
            Kora.RotateInfinite.StartRotate();
            Kora.SuperHorizontalVar.Active = true;
            Kora.SuperVerticalVar.Active = true;
            
            InitCredits();
            
            // The flag is set before the camera moves, so Update scales Kora's sway from the first
            // frame of the scroll.
            credits = true;
            GameEngine.Instance.CurrentMusic = CREDITS_MUSIC;
            mainCamera.MoveTo.MoveToward(cameraEndPos);
            
            yield return new WaitWhile(mainCamera.MoveTo.IsMoving);
            
            credits = false;
            // Update stops touching MaxSpeed once credits is false, so this resets it in case jump
            // was still held when the scroll ended.
            FastCamera = false;

            foreach (object instruction in EndScript1())
            {
                yield return instruction;
            }
            
            dialog.NaratorSays(string.Format("Ending {0} D3", GameEngine.Instance.DifficultyString), DialogPosition.SafeGet(0), null);
            
            yield return dialog.WaitUntilNextDialogPressed();
            
            foreach (object instruction in EndScript2())
            {
                yield return instruction;
            }

            // EndScript2 may leave a line on screen, and it must be dismissed before the end title
            // appears.
            if (dialog.DisplayingMessage)
            {
                yield return dialog.WaitUntilNextDialog();
            }

            theEndFade.FadeIn(THE_END_FADE);
            dialog.NaratorSays(string.Format("Ending D4", GameEngine.Instance.DifficultyString), DialogPosition.SafeGet(1), new DialogParams(true, null, -1, 2f, 2f));
            
            yield return dialog.WaitUntilNextDialogPressed();
            
            theEndFade.FadeOut(THE_END_FADE);
            GameEngine.Instance.GoToLevelSelection();
        }

        protected virtual void InitScript() {}
        protected virtual void InitCredits() {}

        protected virtual IEnumerable<object> StartScript()
        {
            yield break;
        }
        protected virtual IEnumerable<object> EndScript1()
        {
            yield break;
        }
        protected virtual IEnumerable<object> EndScript2()
        {
            yield break;
        }

        /// <summary>
        /// For example, if CreditsRemainingPercent is 0.5 and Kora's curve gives 0.4 there, a
        /// stored horizontal magnitude of 2 becomes 0.8.
        /// </summary>
        public sealed override void Update()
        {
            if (credits)
            {
                FastCamera = ControlManager.Instance.IsJumpHeld();
                
                float newMagnitude = Kora.CustomCurve.Evaluate(CreditsRemainingPercent());
                
                Kora.SuperHorizontalVar.Magnitude = koraHorizontalMagnitude * newMagnitude;
                Kora.SuperVerticalVar.Magnitude = koraVerticalMagnitude * newMagnitude;
                
                Do1_UpdateCredits();
            }
        }
        
        protected virtual void Do1_UpdateCredits()
        {
        }

        /// <summary>
        /// Outside the credits, jump advances the dialog; during the credits it only counts as the
        /// speed-up hold.
        /// </summary>
        public sealed override void JumpPressed(int playerIndex)
        {
            if (!credits)
            {
              DialogText.Instance?.OnNextDialogPressed();
            }
        }
        
        /// <summary>
        /// A click that misses every button acts as the first player's jump.
        /// </summary>
        public sealed override void ClickedNotOnButton(float xPos)
        {
            JumpPressed(0);
        }
        
        /// <summary>
        /// Maps the camera height to 1 at the start marker and 0 at the end target, clamped to
        /// 0..1. For example, with a start y of 100 and an end y of 0, a camera at y 25 gives 0.25.
        /// </summary>
        protected float CreditsRemainingPercent()
        {
            return Mathf.Clamp01(Mathf.InverseLerp(cameraEndPos.y, cameraStartPos.y, 
                MainCamera.Instance.transform.position.y));
        }
    }
}
