/*
 * Plays this level's opening cutscene as a coroutine. Each yield hands control back until a fade,
 * a dialog line, a move or a timer ends, so the steps run in strict order. A layer fader flashes
 * the scene to white and back between narration beats, and the skip message fades the other way
 * each time. Kora first floats invisibly at the camera, is then placed at (-10, -4), walks to the
 * switches tagged trigger1 and trigger2, and falls once objects tagged ItsATrap are triggered.
 * Ambiance and sound events are posted along the way.
 */
using System.Collections.Generic;
using System.Linq;
using Priravia.Behaviours;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Dialogs;
using Priravia.Engine.Core;
using Priravia.Layouts.Levels;
using Priravia.Timers;
using UnityEngine;

namespace Priravia.Layouts.Cutscenes
{
    internal class Cutscene_S_1_A1 : CutsceneLayout
    {
		/// <summary>
		/// Tag passed to Triggerable.TriggerObjectsWithTags when Kora reaches the second switch.
		/// </summary>
		private const string ITS_A_TRAP = "ItsATrap";

		public Cutscene_S_1_A1(Level_S_1_A1 level) : base(level)
		{
		}
		protected sealed override IEnumerable<object> CutsceneScript()
        {
			var dialog = DialogText.Instance;
			var cam = MainCamera.Instance;
			var kora = Kora.Instance;

			var switches = Object.FindObjectsOfType<Switch>();
			// First() throws if no switch carries the tag, so the scene must contain both a
			// trigger1 switch and a trigger2 switch.
			var switch1 = switches.Where(x => x.Tags == "trigger1").First();
			var switch2 = switches.Where(x => x.Tags == "trigger2").First();

			// Used only for the one-second wait after the fall starts.
			Timer timer = new PauseTimer(1);

			var lf = CreateGameObject("Prefabs/Basic/LayerFader").GetComponent<LayerFader>();
			lf.SetLayer("Cutscene Fade B");

			// The setup above runs while the layout is still hidden; everything below waits until
			// it is visible.
			yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

			var skipMessage = GetSkipMessage();
			skipMessage.transform.SetParent(cam.transform);

			kora.SetInvisible();
			kora.GoFloating();
			kora.SetPosition(cam.GetPosition());
			// These variations are started here and later stopped and set to 0, just before Kora
			// is placed on the ground.
			kora.HorizontalVar.ResetVariationAndActivate(false, true);
			kora.VerticalVar.ResetVariationAndActivate(false, true);
			kora.SetLayer("Cutscene Foreground");
			kora.BlinkIn(3f, 1f, 2f);

			Fabric.EventManager.Instance.PostEvent("Sfx/Cutscene/IntroPiano", CutsceneSoundsManager.GameObject);


			dialog.OpacityVarActive = true;

			dialog.NaratorSays("Cutscene S 1-A1 D1",
				new DialogCoords(cam.GetPosition(0, 0.4f)), new DialogParams(true, null, 4, 0.1f, 2));
			yield return dialog.WaitUntilNextDialog();

			// FadeOut + FadeIn to White
			GameEngine.Instance.CurrentAmbiance = "Ambiance/World1/Cutscene1";
			Fabric.EventManager.Instance.PostEvent("Sfx/Cutscene/Flash", CutsceneSoundsManager.GameObject);
			lf.FadeToWhite(0.5f);
			skipMessage.FadeToBlack();
			// The jump from floating at the camera to standing at (-10, -4) must happen while the
			// fader is fully white, so the script waits for the fade to finish.
			yield return new WaitWhile(lf.IsFading);

			// FadeIn + FadeOut from White
			kora.SetLayer("Actors");
			kora.HorizontalVar.StopVariationAndSetValue(0);
			kora.VerticalVar.StopVariationAndSetValue(0);

			kora.SetPosition(-10, -4);
			kora.GoIdle();
			kora.SetVisible();
			lf.FadeOutLayer(0.5f);
			skipMessage.FadeToWhite();
			yield return new WaitWhile(lf.IsFading);

			dialog.NaratorSays("Cutscene S 1-A1 D2",
				new DialogCoords(cam.GetPosition(0.9f, -0.6f)), new DialogParams(fadeOutTime: 4));

			Fabric.EventManager.Instance.PostEvent("Sfx/Cutscene/Help", Lora.GameObject);
			kora.GoWalking();
			kora.MoveTo.MaxSpeed = 10;
			kora.MoveTo.Acceleration = 10;
			kora.MoveTo.MoveToward(switch1);
			// Speed and acceleration are set again before each leg: 10/10 to the first switch, 6/6
			// to the second, and 10/5 for the fall.
			yield return new WaitWhile(kora.MoveTo.IsMoving);

			kora.GoIdle();
			// The camera pans only horizontally, keeping its own y, to line up with where Kora
			// stopped.
			cam.MoveTo.MoveToward(kora.transform.position.x, cam.transform.position.y);
			yield return new WaitWhile(cam.MoveTo.IsMoving);

			kora.GoWalking();
			kora.MoveTo.MaxSpeed = 6;
			kora.MoveTo.Acceleration = 6;
			kora.MoveTo.MoveToward(switch2);
			Fabric.EventManager.Instance.PostEvent("Sfx/Cutscene/Footsteps", CutsceneSoundsManager.GameObject);
			yield return new WaitWhile(kora.MoveTo.IsMoving);

			Behaviours.Triggerable.TriggerObjectsWithTags(ITS_A_TRAP);
			kora.GoFalling();
			kora.MoveTo.MaxSpeed = 10;
			kora.MoveTo.Acceleration = 5;
			// The target is 15 units straight below Kora; the script does not wait for this move,
			// only for the one-second timer.
			kora.MoveTo.MoveToward(kora.transform.position.x, kora.transform.position.y - 15);
			Fabric.EventManager.Instance.PostEvent("Sfx/Cutscene/Footsteps", Fabric.EventAction.StopSound, CutsceneSoundsManager.GameObject);
			// delay due to music beat
			Fabric.EventManager.Instance.PostEvent("Sfx/Cutscene/Fall", CutsceneSoundsManager.GameObject);
			yield return timer.WaitFor(1);
			Fabric.EventManager.Instance.PostEvent("Sfx/Cutscene/Help", Fabric.EventAction.StopSound, Lora.GameObject);

			GameEngine.Instance.CurrentAmbiance = null;
			// The fader covers the scene again for the last two narration lines, which are drawn
			// in black.
			lf.FadeInLayer(0.5f);
			skipMessage.FadeToBlack();
			yield return new WaitWhile(lf.IsFading);

			dialog.NaratorSays("Cutscene S 1-A1 D3", new DialogCoords(cam.GetPosition(0, 0.2f), color: Color.black));
			yield return dialog.WaitUntilNextDialog();
			  
			dialog.NaratorSays("Cutscene S 1-A1 D4", 
				new DialogCoords(cam.GetPosition(-0.5f, 0.5f), color: Color.black));
			yield return dialog.WaitUntilNextDialog();

			// This is set after the final line, so the new ambiance carries on past the end of the
			// script.
			GameEngine.Instance.CurrentAmbiance = "Ambiance/World1/Cutscene2";
		}
    }
}
