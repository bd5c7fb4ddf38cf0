/*
 * Shows one dialog line on screen and runs its life cycle, from text and placement through fade-in
 * and waiting to fade-out. SomeoneSays is the main path: it sets the text, places the box with
 * SetPosition, fades in, posts an optional sound, and starts the ManageDialogAuto coroutine. That
 * coroutine waits either a fixed time or a next-dialog press, then fades out and raises
 * NextDialog. Other code can wait on either event through the one-shot WaitUntil helpers. A small
 * crystal indicator is faded only when the line waits for a press, and its animation pauses while
 * the module is not running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Fabric;
using Priravia.Timers;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Options;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Engine.Dialogs;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Variation;

namespace Priravia.Behaviours.Main
{
	[DisallowMultipleComponent]
	public class DialogText : MainBehaviourModule
	{
		public const float DEFAULT_X_ANCHOR = 0.5f;
		public const float DEFAULT_Y_ANCHOR = 0f;
		public const float DEFAULT_FADE_TIME = 0.5f;

		/// <summary>
		/// FadeIn and FadeOut delay the crystal by the fade time minus this value, so the crystal
		/// starts its own fade this long before the group's fade ends.
		/// </summary>
		private const float CRYSTAL_FADE_TIME = 0.25f;

		/// <summary>
		/// GetDialogPosition uses these offsets from the character's position. The x offset is
		/// mirrored according to which side of the camera the character stands on.
		/// </summary>
		private const float BOU_DIALOG_X_OFFSET = 0.625f;
		private const float BOU_DIALOG_Y_OFFSET = 2.5f;
		private const float KORA_DIALOG_X_OFFSET = -0.9375f;
		private const float KORA_DIALOG_Y_OFFSET = 3.75f;

		// Public static attribute:

		public static DialogText Instance { get; private set; }

		// Public attributes:

		public bool CrystalActive { get; set; }
		/// <summary>
		/// True from the start of ManageDialogAuto until its fade-out has finished. CustomMessage
		/// never sets it.
		/// </summary>
		public bool DisplayingMessage { get; private set; }

		public bool VerticalVarActive
		{
			get { return verticalVar.Active; }
			set { verticalVar.Active = value; }
		}

		public bool OpacityVarActive
		{
			get { return opacityVar.Active; }
			set { opacityVar.Active = value; }
		}

		// Private attributes:

		private Text textComponent;
		private RectTransform textRect;
		private ContentSizeFitter textFitter;

		private VerticalVariation verticalVar;
		private UiTextOpacityVariation opacityVar;
		private UiTextColorFade colorFade;
		private CanvasGroupFade groupFade;

		private UiImageOpacityFade crystalOpacityFade;
		private Animator crystalAnimator;

		private Timer timer;

		// Engine events:
		private event GameEngineAction NextDialogPressed, NextDialog;

		/// <summary>
		/// Cached so that SetPosition rewrites the pivot, anchors and alignment only when the
		/// anchor actually changes.
		/// </summary>
		private Vector2 currentAnchor = new Vector2(DEFAULT_X_ANCHOR, DEFAULT_Y_ANCHOR);
		/// <summary>
		/// Starts at 0, which SetPosition treats as "fit to preferred width". Because the cache
		/// already holds 0, a first call with width 0 leaves the fitter's mode as it was set on the
		/// component.
		/// </summary>
		float currentWidth;

		// Public methods: -----------------------------
		public void OnNextDialogPressed()
		{
			if (NextDialogPressed != null) { NextDialogPressed(); }
		}
		void OnNextDialog()
		{
			if (NextDialog != null) { NextDialog(); }
		}

		/// <summary>
		/// The returned instruction completes on the first press after this call, so presses made
		/// earlier are not counted. The handler unsubscribes itself the first time it runs, so each
		/// call waits for exactly one press.
		/// </summary>
		public WaitUntil WaitUntilNextDialogPressed()
		{
			EventWait nextDialogPressed = new EventWait();

			// The delegate is declared with null before it is assigned, so the lambda can refer to
			// itself when it unsubscribes.
			GameEngineAction singleUseDelegate = null;
			singleUseDelegate = () =>
				{
					NextDialogPressed -= singleUseDelegate;
					nextDialogPressed.HappensNow();
				};
			NextDialogPressed += singleUseDelegate;

			return new WaitUntil(nextDialogPressed.DidHappen);
		}

		/// <summary>
		/// This has the same one-shot pattern as WaitUntilNextDialogPressed, but for NextDialog,
		/// which ManageDialogAuto raises once a line has fully faded out.
		/// </summary>
		public WaitUntil WaitUntilNextDialog()
		{
			EventWait nextDialog = new EventWait();

			GameEngineAction singleUseDelegate = null;
			singleUseDelegate = (() =>
				{
					NextDialog -= singleUseDelegate;
					nextDialog.HappensNow();
				});
			NextDialog += singleUseDelegate;

			return new WaitUntil(nextDialog.DidHappen);
		}

		protected override sealed bool StartsActive()
		{
			return true;
		}

		protected override sealed void Do1_Awake()
		{
			// The first instance to wake becomes Instance, and later copies don't replace it.
			if (Instance == null) { Instance = this; }

			verticalVar = GetComponent<VerticalVariation>();
			// Lookup path: a TextChild-tagged child holds the group fade, its TextChild-tagged
			// child holds the text components, and two AnimatedSprite levels below that hold the
			// crystal.
			Transform groupChild = transform.GetChildWithTag(Tag.TextChild);
			groupFade = groupChild.GetComponent<CanvasGroupFade>();
			Transform textChild = groupChild.GetChildWithTag(Tag.TextChild);
			textComponent = textChild.GetComponent<Text>();
			textRect = textChild.GetComponent<RectTransform>();
			textFitter = textChild.GetComponent<ContentSizeFitter>();
			opacityVar = textChild.GetComponent<UiTextOpacityVariation>();
			colorFade = textChild.GetComponent<UiTextColorFade>();
			Transform crystalChild = textChild.GetChildWithTag(Tag.AnimatedSprite).GetChildWithTag(Tag.AnimatedSprite);
			crystalOpacityFade = crystalChild.GetComponent<UiImageOpacityFade>();
			crystalAnimator = crystalChild.GetComponent<Animator>();

			timer = new PauseTimer();
		}

		protected override sealed void OnDestroy()
		{
			if (Instance == this) { Instance = null; }
		}

		protected override sealed void Do1_OnRunningUpdate()
		{
			// Keeps the crystal animation in step with the module's running state.
			if (Running) { crystalAnimator.Unpause(); }
			else { crystalAnimator.Pause(); }
		}
		
		// Private methods: -----------------------------
		private void SetFontSize(float fontSize)
		{
			// Scales the requested size by the camera's orthographic size relative to the
			// reference size, and the int cast truncates. Example: size 13 at half the reference
			// size gives 6.5, which becomes 6.
			textComponent.fontSize =
				(int) (fontSize * (SingletonBehaviour<MainCamera>.Instance.OrthographicSize / MainCamera.REFERENCE_ORTHOGRAPHIC_SIZE));
		}
		
		// Public methods: -----------------------------
		public void InitDialog()
		{
			// Returns the box to a hidden, empty state: no text, with the group and the crystal at
			// minimum opacity.
			textComponent.text = string.Empty;
			groupFade.SetCurrentValueToMin();
			crystalOpacityFade.SetCurrentValueToMin();
		}

		public void FadeIn(float fadeInTime = DEFAULT_FADE_TIME)
		{
			if (CrystalActive)
			{
				// The clamp keeps the crystal's wait from going negative, and it also changes the
				// group's duration. A 0.1 request becomes 0.25 with no crystal wait, while the
				// default 0.5 gives the crystal a 0.25 wait.
				if (fadeInTime < CRYSTAL_FADE_TIME) { fadeInTime = CRYSTAL_FADE_TIME; }
				crystalOpacityFade.WaitTime = fadeInTime - CRYSTAL_FADE_TIME;
				crystalOpacityFade.WaitAndFadeIn();
			}
			groupFade.FadeIn(fadeInTime);
		}

		public void FadeOut(float fadeOutTime = DEFAULT_FADE_TIME)
		{
			if (CrystalActive)
			{
				if (fadeOutTime < CRYSTAL_FADE_TIME) { fadeOutTime = CRYSTAL_FADE_TIME; }
				crystalOpacityFade.WaitTime = fadeOutTime - CRYSTAL_FADE_TIME;
				crystalOpacityFade.WaitAndFadeOut();
			}
			groupFade.FadeOut(fadeOutTime);
		}
		
		public bool IsFading()
		{
			return groupFade.IsFading();
		}

		public bool HasFadeOut()
		{
			// True only when no fade is running and the group sits at its minimum, which includes
			// the state right after InitDialog.
			return !IsFading() && groupFade.CurrentValue == groupFade.MinValue;
		}

		public void SetText(string text, bool translate = true)
		{
			// When translating, the given text is used as the lookup key for Lang.
			textComponent.text = translate ? Lang.GetString(text) : text;
		}

		public void SetPosition(IDialogCoords dialogCoords)
		{
			// Position anchor
			transform.SetGlobalPosition2D(dialogCoords.Position);
			textComponent.color = dialogCoords.Color;
			SetFontSize(dialogCoords.FontSize);
			if (dialogCoords.Font != null) { textComponent.font = dialogCoords.Font; }
			// Pivot and both anchors are set to the same point, so the text rect grows away from
			// it. Alignment follows the anchor's y: 0 gives LowerCenter, 1 gives UpperCenter, and
			// any other value gives MiddleCenter.
			if (currentAnchor != dialogCoords.Anchor)
			{
				currentAnchor = dialogCoords.Anchor;
				textRect.pivot = currentAnchor;
				textRect.anchorMin = currentAnchor;
				textRect.anchorMax = currentAnchor;
				textRect.anchoredPosition = Vector2.zero;
				textComponent.alignment = dialogCoords.Anchor.y == 0f? TextAnchor.LowerCenter :
					dialogCoords.Anchor.y == 1f? TextAnchor.UpperCenter : TextAnchor.MiddleCenter;
			}
			if (currentWidth != dialogCoords.Size.x)
			{
				currentWidth = dialogCoords.Size.x;
				// A width of 0 lets the fitter size the width to the text. Any other width leaves
				// the width unconstrained, so it can be set by hand below.
				textFitter.horizontalFit = currentWidth == 0f? ContentSizeFitter.FitMode.PreferredSize : ContentSizeFitter.FitMode.Unconstrained;
			}
			if (currentWidth != 0)
			{
				// The width acts as a maximum. With a width of 6, text that prefers 4 gets 4, and
				// text that prefers 9 gets 6. preferredWidth reflects the text already set, which
				// is why SomeoneSays calls SetText before SetPosition.
				textRect.sizeDelta = new Vector2(Mathf.Min(currentWidth, textComponent.preferredWidth), textRect.sizeDelta.y);
			}
			// Variation center
			if (VerticalVarActive)
			{
				// Re-centres the vertical variation on the new position.
				verticalVar.ResetVariation(false);
			}
		}

		/// <summary>
		/// Returns the dialog point and its x anchor. When centered, the point sits yOffset above
		/// the character with anchor 0.5. Otherwise a character at or right of the camera's x gets
		/// +xOffset and anchor 1, so the text's right edge sits at the point. Example: a character
		/// at x=3 with the camera at x=0 and offset 0.625 gives x=3.625 with anchor 1.
		/// </summary>
		private Pair<Vector2, float> GetDialogPosition(Component character, bool centered, float xOffset, float yOffset)
		{
			Vector2 position = character.transform.position;
			if (centered)
			{
				return new Pair<Vector2, float>(position + new Vector2(0, yOffset), DEFAULT_X_ANCHOR);
			}
			else
			{
				bool onRightSide = position.x >= MainCamera.Instance.transform.position.x;
				return new Pair<Vector2, float>(position + new Vector2((onRightSide? 1 : -1) * xOffset, yOffset),
					onRightSide? 1 : 0);
			}
		}

		public void BouSaysAuto(string text, bool centered = false, BouDialogParams dialogParams = null)
		{
			Pair<Vector2, float> dialogPos = GetDialogPosition(Bou.Instance, centered, BOU_DIALOG_X_OFFSET, BOU_DIALOG_Y_OFFSET);
			BouSays(text, new DialogCoords(dialogPos.fst, dialogPos.snd), dialogParams);
		}

		public void KoraSaysAuto(string text, bool centered = false, DialogParams dialogParams = null)
		{
			Pair<Vector2, float> dialogPos = GetDialogPosition(Kora.Instance, centered, KORA_DIALOG_X_OFFSET, KORA_DIALOG_Y_OFFSET);
			KoraSays(text, new DialogCoords(dialogPos.fst, dialogPos.snd), dialogParams);
		}
		
		public void BouSays(string text, IDialogCoords dialogCoords, BouDialogParams dialogParams = null)
		{
			// When no parameters are given, the default ones carry the talk sound, which
			// ManageDialogAuto stops once the line ends.
			SomeoneSays(text, dialogCoords, dialogParams ?? new BouDialogParams(true, "Sfx/Cutscene/BouTalk"));
		}

		public void KoraSays(string text, IDialogCoords dialogCoords, DialogParams dialogParams = null)
		{
			SomeoneSays(text, dialogCoords, dialogParams ?? new DialogParams(true));
		}
		
		public void NaratorSays(string text, IDialogCoords dialogCoords, DialogParams dialogParams = null)
		{
			SomeoneSays(text, dialogCoords, dialogParams ?? new DialogParams(true));
		}

		public void SomeoneSays(string text, IDialogCoords dialogCoords, DialogParams dialogParams)
		{
			SetText(text, dialogParams.Translate);
			SetPosition(dialogCoords);
			// A negative WaitTime means the line waits for a next-dialog press. The crystal is
			// shown only in that case.
			CrystalActive = dialogParams.WaitTime < 0;
			FadeIn(dialogParams.FadeInTime);
			if (dialogParams.Sound != null) { EventManager.Instance.PostEvent(dialogParams.Sound, gameObject); }
			// The sound is passed along so the coroutine can stop it when the wait is over.
			StartCoroutine(ManageDialogAuto(dialogParams.Sound, dialogParams.WaitTime, dialogParams.FadeOutTime));
		}

		/// <summary>
		/// Does the same setup as SomeoneSays but leaves CrystalActive as it was and starts no
		/// coroutine. The text stays up until FadeOut is called.
		/// </summary>
		public void CustomMessage(string text, IDialogCoords dialogCoords, DialogParams dialogParams)
		{
			SetText(text, dialogParams.Translate);
			SetPosition(dialogCoords);
			FadeIn(dialogParams.FadeInTime);
			if (dialogParams.Sound != null) { EventManager.Instance.PostEvent(dialogParams.Sound, gameObject); }
		}
		
		private IEnumerator<object> ManageDialogAuto(string sound, float waitTime, float fadeOutTime)
		{
			DisplayingMessage = true;
			// Waits for the fade-in to finish, so the wait time counts from full visibility.
			yield return new WaitWhile(IsFading);
			if (waitTime < 0)
			{
				yield return WaitUntilNextDialogPressed();
			}
			else
			{
				yield return timer.WaitFor(waitTime);
			}
			// Stops the line's sound once the wait ends, before the fade-out starts.
			EventManager.Instance.PostEvent(sound, EventAction.StopSound, gameObject);
			if (waitTime < 0)
			{
				// Only lines advanced by a press play the next-dialog cue.
				EventManager.Instance.PostEvent("Sfx/Cutscene/NextDialog", gameObject);
			}
			FadeOut(fadeOutTime);
			yield return new WaitWhile(IsFading);
			DisplayingMessage = false;
			// Raised after the box is fully hidden, so anything waiting on NextDialog starts from
			// a faded-out box.
			OnNextDialog();
		}

        /// <summary>
        /// SetColorToBlack and FadeToBlack drive colorFade toward its maximum, while the White
        /// variants drive it toward its minimum.
        /// </summary>
        public void SetColorToBlack() {
            colorFade.SetCurrentValueToMax();
        }
			
        public void SetColorToWhite() {
            colorFade.SetCurrentValueToMin();
        }
			
		public void FadeToBlack(float fadeInTime = DEFAULT_FADE_TIME)
		{
			colorFade.FadeIn(fadeInTime);
		}

		public void FadeToWhite(float fadeOutTime = DEFAULT_FADE_TIME)
		{
			colorFade.FadeOut(fadeOutTime);
		}
	}
}
