/*
 * Level selection menu for the current story. On init it places a button on the matching scene
 * slot for each level that may be shown, picks a focus level, puts Bou and the camera there and
 * selects that button. Update turns mouse drags into camera panning, clamped to the story's level
 * bounds, and after release keeps the camera gliding at a decelerating speed. Navigate moves the
 * selection between neighbouring level buttons. LevelSelected is called with the chosen button; it
 * moves Bou and the camera toward it and refreshes the level UI. ClickedNotOnButton starts a drag.
 */
using System.Collections.Generic;
using UnityEngine;

using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.UI;

namespace Priravia.Layouts.Menus
{
    public class LevelSelection : MenuLayout
    {
        private const string LEVEL_BUTTON_PREFAB = "Prefabs/Basic/LevelButton";
        /// <summary>
        /// Bou sits this far up and to the right of a button, both when it is placed at init and
        /// when it moves to a newly selected level.
        /// </summary>
        private static readonly Vector3 BouOffset = new Vector3(1.25f, 1.25f, 0f);

        /// <summary>
        /// Distance in screen pixels the pointer must travel from where the press began before the
        /// press counts as a scroll.
        /// </summary>
        private const float MIN_SCROLL_DISTANCE = 10f;
        private const float CAMERA_SCROLL_FACTOR = 1f; // something < 1 to make the camera slow than the mouse
        /// <summary>
        /// Scales the release velocity, so the glide after letting go starts at half the pointer's
        /// last-frame speed in world units.
        /// </summary>
        private const float CAMERA_SPEED_FACTOR = 0.5f;
        /// <summary>
        /// Release speeds below this many world units per second are dropped, so a slow release
        /// stops the camera instead of letting it crawl.
        /// </summary>
        private const float MIN_CAMERA_SPEED = 3.125f;
        /// <summary>
        /// World units per second of speed lost each second while gliding; for example, a glide at
        /// 93.75 units/s stops after one second.
        /// </summary>
        private const float CAMERA_DECELERATION = 93.75f;

        private Story story;

        private ButtonLevel selectedLevel;
        /// <summary>
        /// Maps each shown level to its button. Only levels that had a slot are added, so lookups
        /// check ContainsKey first.
        /// </summary>
        private readonly Dictionary<Level, ButtonLevel> levelButtons = new Dictionary<Level, ButtonLevel>(330);

        /// <summary>
        /// touching is true from a press away from any button until release. scrolling is true
        /// while the camera follows a drag or glides after one.
        /// </summary>
        private bool touching;
        private bool scrolling;
        /// <summary>
        /// The start positions are captured at press time so the drag moves the camera by the total
        /// pointer offset rather than by summed per-frame deltas. mouseLastPos holds the previous
        /// frame's pointer position for the release speed.
        /// </summary>
        private Vector2 mouseStartPos;
        private Vector2 mouseLastPos;
        private Vector2 cameraStartPos;
        private Vector2 cameraSpeed;

        /// <summary>
        /// Reads the main camera's position as a 2D vector and writes it back through
        /// SetGlobalPosition2D, so the drag code only deals with x and y.
        /// </summary>
        private static Vector2 CameraPos
        {
            get
            {
                return SingletonBehaviour<MainCamera>.Instance.transform.position;
            }
            set
            {
                SingletonBehaviour<MainCamera>.Instance.transform.SetGlobalPosition2D(value);
            }
        }

        public LevelSelection(string storyString) : base("LevelSelection " + storyString) { }

        public sealed override string Ambiance
        {
            get
            {
                return LEVEL_SELECTION_AMBIANCE;
            }
        }

        protected sealed override void Do1_InitLayout()
        {
            SimpleManualSingleton<SpeedrunManager>.Instance.MarkNeedReset();
            GameEngine engine = Singleton<GameEngine>.Instance;
            this.story = engine.CurrentStory;

            this.touching = false;
            this.scrolling = false;

            Level lastUnlocked = this.story.FirstLevel();
            // When the engine asks to start at level 1, marking the focus as found keeps the loop
            // below from moving it past the first level.
            bool lastUnlockedFound = engine.LevelSelectionStartsAtLvl1;

            // Returning from a level focuses that level's first part, if it may be shown in the
            // menu, overriding both other choices.
            if (engine.PreviousLayout is Level)
            {
                Level firstPart = ((Level)engine.PreviousLayout).FirstPart;
                if (firstPart.CanDisplayInMenu())
                {
                    lastUnlocked = firstPart;
                    lastUnlockedFound = true;
                }
            }

            foreach (World world in this.story.Worlds)
            {
                foreach (Level level in world.Levels)
                {
                    if (level.CanDisplayInMenu())
                    {
                        // A level without a slot in the scene gets no button and is only logged,
                        // so it cannot be focused or navigated to.
                        LevelSelectionSlot slot = LevelSelectionSlot.GetSlotForLevel(level);
                        if (slot != null)
                        {
                            level.Position = slot.transform.position;
                            slot.ActivateChild();

                            ButtonLevel button = CreateGameObject(LEVEL_BUTTON_PREFAB).GetComponentInChildren<ButtonLevel>();
                            button.Init(level, slot.Color);
                            this.levelButtons.Add(level, button);

                            // Until a choice is fixed, the focus follows each displayed level in
                            // story order and stops at the first incomplete one. If all are
                            // complete, it ends on the last displayed level.
                            if (!lastUnlockedFound)
                            {
                                lastUnlocked = level;
                                if (!level.IsComplete())
                                    lastUnlockedFound = true;
                            }
                        }
                        else
                            Debug.LogError("No slot found in level selection for " + level.DebugName + ".");
                    }
                }
            }
            this.story.UpdateIfNeeded();

            // The focus level may have no button, for example when the first level has no slot. In
            // that case no Bou is created and the camera stays where it is.
            if (this.levelButtons.ContainsKey(lastUnlocked))
            {
                ButtonLevel button = this.levelButtons[lastUnlocked];

                Bou bou = CreateGameObject("Prefabs/InGame/Bou").GetComponent<Bou>();
                bou.GoMenuMode();
                bou.SetPosition(button.transform.position + BouOffset);

                // The camera is set directly rather than moved, so the menu opens already centred
                // on the focus button.
                CameraPos = button.transform.position;
                button.Select();
            }

            RectTransform button_back = (RectTransform)CreateButton(true).AddComponent<ButtonIconBack>().transform;
            button_back.PlaceInLevelMenuCorner(8);
        }

        protected sealed override void Do1_OnLayoutEnd()
        {
            // Clearing both collections lets the next visit rebuild the buttons; otherwise
            // Dictionary.Add would throw on the duplicate level keys.
            this.levelButtons.Clear();
            LevelSelectionSlot.ClearSlotCollection();
        }

        public sealed override void Update()
        {
            base.Update();

            // Nothing runs unless a drag or a glide is in progress.
            if (this.touching || this.scrolling)
            {
                Vector2 mousePos = Input.mousePosition;

                // World units per screen pixel: the larger of the camera's level width over screen
                // width and level height over screen height. It converts pointer motion in pixels
                // into camera motion.
                float ratioScreenCamera = CAMERA_SCROLL_FACTOR * Mathf.Max(
                    SingletonBehaviour<MainCamera>.Instance.LevelWidth / Screen.width,
                    SingletonBehaviour<MainCamera>.Instance.LevelHeight / Screen.height);

                // While the button is held, the press only becomes a scroll once the pointer has
                // moved more than MIN_SCROLL_DISTANCE pixels from its start, so small jitter
                // during a click does not pan the camera.
                if (this.touching)
                {
                    if (Input.GetMouseButtonUp(0))
                    {
                        this.touching = false;

                        // Release speed is last frame's pointer movement converted to world units,
                        // halved and divided by the frame time. The subtraction reverses the sign,
                        // so the camera moves against the drag. Example: 20 px in a 1/60 s frame
                        // at 0.05 units/px gives 20*0.05*0.5*60 = 30 units/s.
                        this.cameraSpeed = (this.mouseLastPos - mousePos) * ratioScreenCamera * CAMERA_SPEED_FACTOR;
                        this.cameraSpeed /= Time.deltaTime;

                        // A release slower than MIN_CAMERA_SPEED ends the scroll at once, so a tap
                        // or a slow drag leaves no glide.
                        if (this.cameraSpeed.magnitude < MIN_CAMERA_SPEED)
                        {
                            this.cameraSpeed = Vector2.zero;
                            this.scrolling = false;
                        }
                    }
                    else if (!this.scrolling && Vector2.Distance(this.mouseStartPos, mousePos) > MIN_SCROLL_DISTANCE)
                        this.scrolling = true;
                }

                if (this.scrolling)
                {
                    // If the camera is running its own move, such as one toward a selected level,
                    // scrolling yields to it and stops.
                    if (SingletonBehaviour<MainCamera>.Instance.MoveTo.Moving)
                        this.scrolling = false;
                    else if (this.touching)
                    {
                        // While dragging, the camera goes to its start position plus the total
                        // pointer offset in world units, clamped to the story's level bounds.
                        Vector2 mouseMove = (this.mouseStartPos - mousePos) * ratioScreenCamera;
                        Vector2 destination = this.cameraStartPos + mouseMove;

                        CameraPos = new Vector2(
                            Mathf.Clamp(destination.x, this.story.MinLevelX, this.story.MaxLevelX),
                            Mathf.Clamp(destination.y, this.story.MinLevelY, this.story.MaxLevelY));
                    }
                    else
                    {
                        // While gliding, the camera advances by speed times frame time. An axis
                        // that crosses a bound is clamped there and its speed zeroed, so the glide
                        // can carry on along the other axis.
                        if (this.cameraSpeed.magnitude > 0f)
                        {
                            Vector2 destination = CameraPos + this.cameraSpeed * Time.deltaTime;

                            if (destination.x < this.story.MinLevelX)
                            {
                                destination.x = this.story.MinLevelX;
                                this.cameraSpeed.x = 0f;
                            }
                            else if (destination.x > this.story.MaxLevelX)
                            {
                                destination.x = this.story.MaxLevelX;
                                this.cameraSpeed.x = 0f;
                            }

                            if (destination.y < this.story.MinLevelY)
                            {
                                destination.y = this.story.MinLevelY;
                                this.cameraSpeed.y = 0f;
                            }
                            else if (destination.y > this.story.MaxLevelY)
                            {
                                destination.y = this.story.MaxLevelY;
                                this.cameraSpeed.y = 0f;
                            }

                            CameraPos = destination;

                            // The speed's length drops by CAMERA_DECELERATION per second while its
                            // direction is kept; for example, 30 units/s over a 1/60 s frame
                            // becomes 30 - 1.5625 = 28.4375. oldValue is positive here because of
                            // the check above. Once the speed reaches 0, the next frame ends the
                            // scroll.
                            float oldValue = this.cameraSpeed.magnitude;
                            this.cameraSpeed *= Mathf.Max(0f, oldValue - CAMERA_DECELERATION * Time.deltaTime) / oldValue;
                        }
                        else
                            this.scrolling = false;
                    }
                }

                // Stored on every frame of a drag or glide, so the release speed reflects only the
                // last frame's movement.
                this.mouseLastPos = mousePos;
            }
        }

        public sealed override void Navigate(Direction direction)
        {
            // Relies on selectedLevel having been set by LevelSelected. The target must have a
            // button to be selected.
            Level levelInDirection = this.selectedLevel.Level.GetLevelInDirection(direction);
            if (levelInDirection != null && this.levelButtons.ContainsKey(levelInDirection))
            {
                ButtonLevel button = this.levelButtons[levelInDirection];
                if (button != null)
                    button.Select();
            }
        }

        public sealed override void ClickedNotOnButton(float xPos)
        {
            // Starts a possible drag by recording the pointer and camera start positions. It also
            // stops any camera move in progress so the drag takes over.
            this.touching = true;
            this.mouseStartPos = Input.mousePosition;
            this.mouseLastPos = this.mouseStartPos;
            this.cameraStartPos = CameraPos;
            SingletonBehaviour<MainCamera>.Instance.MoveTo.StopMove();
        }

        public sealed override void BackPressed()
        {
            Fabric.EventManager.Instance.PostEvent("Sfx/Menu/ExitLevelSelection");
            Singleton<GameEngine>.Instance.GoToLayout(Singleton<GameEngine>.Instance.layoutStorySelection);
        }

        public override void RestartLevelPressed() { }

        /// <summary>
        /// Records the selection for Navigate and sends Bou and the camera moving toward the button
        /// rather than snapping them there. It then refreshes the level info UI for the button's
        /// level.
        /// </summary>
        public void LevelSelected(ButtonLevel button)
        {
            this.selectedLevel = button;
            SingletonMainBehaviourModule<Bou>.Instance.MoveToward(button.transform.position + BouOffset);
            SingletonBehaviour<MainCamera>.Instance.MoveTo.MoveToward(button.transform.position);

            SingletonBehaviour<LevelSelectionManager>.Instance.UpdateLevelUI(button.Level);
        }
    }
}
