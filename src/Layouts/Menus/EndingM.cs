/*
 * An ending that adds Lora beside Kora during the credits and finishes with a cutscene. InitScript
 * hides Lora and the body under the BadIntro marker; StartScript hides the ending scene and
 * briefly fades that body in for one narrated line. During the credits Lora sways like Kora, and
 * the first time her curve reaches 0 she stops, slides away and fades out. EndScript1 moves Kora
 * down and out, then shows the ending scene, where Kora walks to two tagged switches, triggers the
 * ItsATrap objects and falls while a layer fader covers the screen.
 */
using System.Collections.Generic;
using System.Linq;
using Fabric;
using Priravia.Behaviours;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Layouts.Menus
{
    public class EndingM : Ending
    {
        public EndingM() : base("Ending M")
        {
        }
        
        protected Lora Lora { get; private set; }
        protected Boss4bBody Bad { get; private set; }
         
        private const string ITS_A_TRAP = "ItsATrap";
        private const float BAD_FADE_TIME = 2;
        private const float CHARACTER_MOVE_OUT_TIME = 3;
        private const float CHARACTER_FADE_OUT_TIME = 2;
        private const float CHARACTER_DELAY_BEFORE_FADE_OUT = 1;
        private const float LAYER_FADOUT_TIME = 3;

        protected sealed override void InitScript()
        {
            lauraGone = false;
            
            Lora = MainCamera.Instance.GetChildWithName("Lora").GetComponent<Lora>();
            // The original magnitudes are stored once, so Do1_UpdateCredits scales from them each
            // frame.
            loraHorizontalMagnitude = Lora.SuperHorizontalVar.Magnitude;
            loraVerticalMagnitude = Lora.SuperVerticalVar.Magnitude;
            
            Lora.SetInvisible();
            Lora.GoDefault();
            Lora.SetLayer("Effects", 100);
            
            Bad = MapedBehaviour<string, AreaMarker>.Get("BadIntro").transform
                .GetChildWithName("Content")
                .GetChildWithName("BadBody").GetComponent<Boss4bBody>();
            // A fade time of 0 is passed so the body starts hidden when the layout appears.
            Bad.FadeOut(0f);
        }

        protected sealed override void Do2_OnLayoutEnd()
        {
            Lora = null;
            Bad = null;
        }
        protected sealed override IEnumerable<object> StartScript()
        {
            // The ending scene stays hidden through the credits and is enabled again in
            // EndScript1.
            MapedBehaviour<string, AreaMarker>.Get("EndingScene").transform.GetChildWithName("Content").gameObject.SetActive(false);
            
            Bad.FadeIn(BAD_FADE_TIME);
            // The wait is 0.5 shorter than the fade, 1.5 of 2, so the line appears as the fade-in
            // ends; the same gap is used after the fade-out.
            yield return timer.WaitFor(BAD_FADE_TIME - 0.5f);
            
            DialogText dialog = DialogText.Instance;
            dialog.NaratorSays("Ending M D1", DialogPosition.SafeGet(2), new DialogParams(true,null,BAD_FADE_TIME,0.5f,0.5f));
            
            yield return dialog.WaitUntilNextDialog();
            
            Bad.FadeOut(BAD_FADE_TIME);
            yield return timer.WaitFor(BAD_FADE_TIME - 0.5f);
        }

        /// <summary>
        /// Set once Lora has been sent off, so her departure starts only once.
        /// </summary>
        private bool lauraGone;
        private float loraHorizontalMagnitude;
        private float loraVerticalMagnitude;
        
        protected sealed override void InitCredits()
        {
            Lora.FadeIn(CHARACTERS_FADE_IN_TIME);
            Lora.RotateInfinite.StartRotate();
            Lora.SuperHorizontalVar.Active = true;
            Lora.SuperVerticalVar.Active = true;
        }

        protected sealed override void Do1_UpdateCredits()
        {
            if (!lauraGone)
            {
                float newMagnitude = Lora.CustomCurve.Evaluate(CreditsRemainingPercent());
                        
                Lora.SuperHorizontalVar.Magnitude = loraHorizontalMagnitude * newMagnitude;
                Lora.SuperVerticalVar.Magnitude = loraVerticalMagnitude * newMagnitude;

                // The departure starts on the first frame that the curve evaluates to exactly 0.
                if (newMagnitude == 0)
                {
                    lauraGone = true;
                            
                    Lora.SuperHorizontalVar.StopVariationAndResetValue();
                    Lora.SuperVerticalVar.StopVariationAndResetValue();
						
                    // The target is her current position moved 20 along x and -4 along y. Fading
                    // PositionFade in over CHARACTERS_FADE_IN_TIME moves her there while the
                    // delayed fade-out hides her.
                    Lora.PositionFade.MaxValue = Lora.PositionFade.CurrentValue + new Vector2(20, -4);
                    Lora.PositionFade.FadeIn(CHARACTERS_FADE_IN_TIME);
                    Lora.WaitAndFadeOut(CHARACTER_DELAY_BEFORE_FADE_OUT,CHARACTER_FADE_OUT_TIME);
                }
            }
        }

        /// <summary>
        /// Runs after the credits scroll has stopped and FastCamera has been reset.
        /// </summary>
        protected override IEnumerable<object> EndScript1()
        {
            Kora.SuperHorizontalVar.StopVariationAndResetValue();
            Kora.SuperVerticalVar.StopVariationAndResetValue();
			
            // Kora moves 14 units down along y over CHARACTER_MOVE_OUT_TIME, and her opacity fade
            // starts after CHARACTER_DELAY_BEFORE_FADE_OUT.
            Kora.PositionFade.MaxValue = Kora.PositionFade.CurrentValue + new Vector2(0, -14);
            Kora.PositionFade.FadeIn(CHARACTER_MOVE_OUT_TIME);
            Kora.WaitAndFadeOut(CHARACTER_DELAY_BEFORE_FADE_OUT,CHARACTER_FADE_OUT_TIME);
			
            // This waits only for the movement, not for the opacity fade.
            yield return new WaitWhile(Kora.PositionFade.IsFading);
            
            // Created before the footstep and fall events below, which are posted on
            // CutsceneSoundsManager.GameObject.
            Layout.CreateGameObject("Prefabs/Basic/CutsceneSoundsManager");
            LayerFader faderA = Layout.CreateGameObject(LAYER_FADER_PREFAB).GetComponent<LayerFader>();
            faderA.SetLayer("Cutscene Fade A");
            
            // Disables the parent of camera target 0, the one the credits scrolled toward.
            MapedSingletonBehaviour<int, CameraTarget>.Get(0).transform.parent.gameObject.SetActive(false);
            
            EventManager.Instance.PostEvent("Sfx", EventAction.StopAll);
            // SFX volume is enabled again here, ahead of the base teardown, because the cutscene
            // plays sound effects.
            OptionsData.Settings.SfxVolume.CanBeActive = true;
            
            DialogText dialog = DialogText.Instance;
            MainCamera mainCamera = MainCamera.Instance;
            // First throws if no switch has the tag, so the scene must contain both trigger1 and
            // trigger2.
            Switch trigger1 = Trigger<Switch>.Instances.Where(x => x.Tags == "trigger1").First();
            Switch trigger2 = Trigger<Switch>.Instances.Where(x => x.Tags == "trigger2").First();
			
            GameEngine.Instance.CurrentMusic = null;
            GameEngine.Instance.CurrentAmbiance = "Ambiance/World1/Cutscene1";
			
            Transform endingSceneContent = MapedBehaviour<string, AreaMarker>.Get("EndingScene").transform.GetChildWithName("Content");
            endingSceneContent.gameObject.SetActive(true);
            Kora kora = endingSceneContent.GetChildWithName("Players").GetChildWithName("Kora").GetComponent<Kora>();
            kora.SetLayer("Actors");

            faderA.FadeOutLayer(LAYER_FADOUT_TIME);
            mainCamera.CameraTarget = MapedSingletonBehaviour<int, CameraTarget>.Get(1);
            mainCamera.transform.SetGlobalPosition2D(MapedBehaviour<string, AreaMarker>.Get("CameraWaypoint").transform.position);
            // Overwriting MaxSpeed here replaces the credits speed for the rest of the cutscene.
            mainCamera.MoveTo.MaxSpeed = 5f;
            mainCamera.MoveTo.SlowDistance = 2f;
            
            mainCamera.MoveTo.MoveToward(MapedSingletonBehaviour<int, CameraTarget>.Get(1));
            yield return new WaitWhile(mainCamera.MoveTo.IsMoving);
            
            dialog.NaratorSays("Cutscene S 1-A1 D2",
                new DialogCoords(mainCamera.GetPosition(0.9f,-0.6f), 0.5f, 0, null, null, null, 10),
                new DialogParams(true, null, 4 ,1,2));
            
            EventManager.Instance.PostEvent("Sfx/Cutscene/Help", Lora.GameObject);
            
            kora.GoWalking();
            kora.MoveTo.MaxSpeed = 10;
            kora.MoveTo.Acceleration = 10;
            kora.MoveTo.MoveToward(trigger1);

            EventManager.Instance.PostEvent("Sfx/Cutscene/Footsteps", CutsceneSoundsManager.GameObject);

            yield return new WaitWhile(kora.MoveTo.IsMoving);
            
            kora.GoIdle();
            
            EventManager.Instance.PostEvent("Sfx/Cutscene/Footsteps", EventAction.StopSound, CutsceneSoundsManager.GameObject);
            mainCamera.MoveTo.MaxSpeed = 25;
            // The camera pans only horizontally to Kora and keeps its current height.
            mainCamera.MoveTo.MoveToward(kora.transform.position.x, mainCamera.transform.position.y);
            
            yield return new WaitWhile(() => mainCamera.MoveTo.IsMoving());
			
            kora.GoWalking();
            kora.MoveTo.MaxSpeed = 6;
            kora.MoveTo.Acceleration = 6;
            kora.MoveTo.MoveToward(trigger2);
            
            EventManager.Instance.PostEvent("Sfx/Cutscene/Footsteps", CutsceneSoundsManager.GameObject);

            yield return new WaitWhile(kora.MoveTo.IsMoving);

            // Fires every object tagged ItsATrap once Kora reaches the second switch.
            Triggerable.TriggerObjectsWithTags(ITS_A_TRAP);
            kora.GoFalling();
            kora.MoveTo.MaxSpeed = 10;
            kora.MoveTo.Acceleration = 5;
            // Kora is sent 15 units straight down from where she stands.
            kora.MoveTo.MoveToward(kora.transform.position.x, kora.transform.position.y - 15f);
            
            EventManager.Instance.PostEvent("Sfx/Cutscene/Footsteps", EventAction.StopSound, CutsceneSoundsManager.GameObject);
            EventManager.Instance.PostEvent("Sfx/Cutscene/Fall", CutsceneSoundsManager.GameObject);
			
            // After 1 unit of waiting, the cry stops, the ambiance is cleared and the layer fades
            // back in. The method ends when that fade finishes, and the base script then goes on
            // to the last narration.
            yield return timer.WaitFor(1f);
            EventManager.Instance.PostEvent("Sfx/Cutscene/Help", EventAction.StopSound, Lora.GameObject);
            GameEngine.Instance.CurrentAmbiance = null;
            faderA.FadeInLayer(1);
            yield return new WaitWhile(faderA.IsFading);
        }
    }
}
