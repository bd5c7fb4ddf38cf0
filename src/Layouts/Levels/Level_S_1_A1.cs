/*
 * Plays the level's opening cutscene. The player is hidden while Kora lies where the player
 * stands, and Bou and Kora trade lines. Bou then starts following the player, and a white flash on
 * fader layer B covers the swap of Kora for the player. Fader C then reveals the scenery, and the
 * narrator shows the jump controls.
 */
namespace Priravia.Layouts.Levels
{
	using Priravia.Behaviours.Main;
	using Priravia.Behaviours.Other;
	using Priravia.Behaviours.Simple;
	using Priravia.Engine.Control;
	using Priravia.Engine.Core;
	using Priravia.Engine.Dialogs;
	using Priravia.Engine.Tools;
	using Priravia.Layouts.Cutscenes;
	using Priravia.Timers;
	using System.Collections.Generic;
	using UnityEngine;

	public class Level_S_1_A1 : FirstLevel
	{
		public Level_S_1_A1(World world, string levelName, SoundSettings soundSettings, bool isIncludedInDemo, LevelScoreSettings scoreSettings)
			: base(world, levelName, soundSettings, isIncludedInDemo, scoreSettings)
		{
			OuterCutscene = new Cutscene_S_1_A1(this);
		}

		protected sealed override IEnumerable<object> CutsceneScript()
		{
			DialogText dialog = DialogText.Instance;
			Kora kora = Layout.CreateGameObject(KORA_PREFAB).GetComponent<Kora>();

			// The player is fetched before it is deactivated below, and Kora takes its position
			// from the player's transform.
			Player player = Player.FirstPlayer();
			Bou bou = SingletonMainBehaviourModule<Bou>.Instance;
			Timer timer = new PauseTimer(1);

			LayerFader faderB = Layout.CreateGameObject(LAYER_FADER_PREFAB).GetComponent<LayerFader>();
			faderB.SetLayer("Cutscene Fade B");
			// Fader B starts invisible and white, so the later FadeInLayer produces a white flash.
			faderB.SetInvisible();
			faderB.SetColorToWhite();

			LayerFader faderC = Layout.CreateGameObject(LAYER_FADER_PREFAB).GetComponent<LayerFader>();
			faderC.SetLayer("Cutscene Fade C");

			// Prepare scene
			SoundListener.Instance.Detach();
			player.gameObject.SetActive(false);
			kora.SetPosition(player.transform.position);
			kora.GoLayingDown();
			dialog.VerticalVarActive = true;

			// Teleportation Bou into position
			bou.StopMove();
			bou.SetPosition(BouPosition.SafeGet(0));
			// Init fade action
			yield return new WaitForEndOfFrame();
			HiddenScenery.PrepareFadeIn();
			// Waiting layout visible
			yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);

			// Affichage d'un message indiquant qu'il peut ignorer les dialogues
			DialogText skipMessage = Layout.GetSkipMessage();

			Fabric.EventManager.Instance.PostEvent("Sfx/Cutscene/HelloBou", CutsceneSoundsManager.GameObject);
			dialog.BouSays("Level S 1-A1 D1", DialogPosition.SafeGet(1));

			// Kora sit when bou talk
			yield return dialog.WaitUntilNextDialogPressed();
			// Kora sits between the two waits, as soon as WaitUntilNextDialogPressed returns, and
			// not only after WaitUntilNextDialog.
			kora.GoSitting();
			yield return dialog.WaitUntilNextDialog();

			dialog.KoraSays("Level S 1-A1 D2", DialogPosition.SafeGet(2));
			yield return dialog.WaitUntilNextDialog();
			dialog.BouSays("Level S 1-A1 D3", DialogPosition.SafeGet(1));
			yield return dialog.WaitUntilNextDialog();

			// Kora looks up when she talks
			kora.GoLookingUp();
			dialog.KoraSays("Level S 1-A1 D4", DialogPosition.SafeGet(2));
			yield return dialog.WaitUntilNextDialog();

			// Bou moves to the next position
			kora.GoIdle();
			bou.MoveToward(BouPosition.SafeGet(1));
			yield return new WaitWhile(bou.IsMoving);

			dialog.BouSays("Level S 1-A1 D5", DialogPosition.SafeGet(3));
			yield return dialog.WaitUntilNextDialog();
			dialog.BouSays("Level S 1-A1 D6", DialogPosition.SafeGet(3));
			yield return dialog.WaitUntilNextDialog();
			dialog.BouSays("Level S 1-A1 D7", DialogPosition.SafeGet(3));
			yield return dialog.WaitUntilNextDialog();
			// Bou follows player
			bou.FollowPlayer();
			dialog.BouSays("Level S 1-A1 D8", DialogPosition.SafeGet(3));
			yield return dialog.WaitUntilNextDialog();
			// FollowPlayer was called before line D8, so Bou moves while that line is shown. This
			// wait only blocks if the move outlasts the dialog.
			yield return new WaitWhile(bou.IsMoving);

			// It flashs
			Fabric.EventManager.Instance.PostEvent("Sfx/Cutscene/BouPower", CutsceneSoundsManager.GameObject);
			faderB.FadeInLayer(0.5f);
			yield return new WaitWhile(faderB.IsFading);

			// Show player and bou
			Object.Destroy(kora.gameObject);
			// Kora is destroyed and the player re-enabled while fader B is fully faded in, so the
			// swap is hidden by the flash. The sound listener moves back onto the player at the
			// same moment.
			player.gameObject.SetActive(true);
			SoundListener.Instance.AttachTo(player.transform);

			// Fade back player and bou
			faderB.FadeOutLayer(0.5f);
			yield return new WaitWhile(faderB.IsFading);
			yield return timer.WaitFor(1);

			// Show the scenery
			GameEngine.Instance.CurrentAmbiance = NormalAmbiance;
			HiddenScenery.FadeIn(1.5f);
			faderC.FadeOutLayer(1, 0.5f);
			yield return new WaitWhile(faderC.IsFading);

			dialog.BouSays("Level S 1-A1 D9", DialogPosition.SafeGet(2));
			yield return dialog.WaitUntilNextDialog();
			// The narrator text is the translated D10 string, formatted with the jump bindings
			// reported by ControlManager.
			dialog.NaratorSays("Level S 1-A1 D10".TranslateAndFormat(SimpleManualSingleton<ControlManager>.Instance.GetJumpBindings()), 
				DialogPosition.SafeGet(4), new DialogParams(false, null, -1, 0.5f, 0.5f));
			// The jump hint that follows is started with Layout.StartCoroutine, so the cutscene
			// does not wait for it before its final fades.
			yield return dialog.WaitUntilNextDialog();
			// Display how to jump message
			Layout.StartCoroutine(DisplayHowToJumpMessage());

			faderC.FadeOutLayer(1, 0);
			skipMessage.FadeOut(0.5f);
		}
	}
}
