/*
 * Main menu layout that plays the main menu music and turns on active-device checking in the
 * control manager while it is shown. Entering from another menu shows the MainMenu canvas group at
 * once, with the camera at the origin. Entering from a splash screen keeps the menu hidden until
 * any key is pressed. That key press marks the menu busy and slides the camera to the origin, and
 * the menu group appears when the camera stops. Back steps back through the canvas groups.
 */
using Priravia.Behaviours.Simple;
using Priravia.Engine.Control;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.UI;
using UnityEngine;

namespace Priravia.Layouts.Menus
{
    public class MainMenu : MenuLayout
    {
        private bool menuReady;

        public MainMenu() : base("MainMenu") { }

        public sealed override string Music
        {
            get
            {
                return MAIN_MENU_MUSIC;
            }
        }

        protected sealed override void Do1_InitLayout()
        {
            // The menu counts as ready at once unless the previous layout was a splash screen, in
            // which case it waits for a key press.
            this.menuReady = !(Singleton<GameEngine>.Instance.PreviousLayout is AbstractSplashScreen);

            SimpleManualSingleton<ControlManager>.Instance.CheckActiveDevice = true;

            if (this.menuReady)
            {
                SingletonBehaviour<MainCamera>.Instance.transform.SetGlobalPosition2D(Vector2.zero);
                CanvasGroupManager.SwitchToGroup("MainMenu");
            }
        }

        protected sealed override void Do1_OnLayoutEnd()
        {
            SimpleManualSingleton<ControlManager>.Instance.CheckActiveDevice = false;
        }

        public sealed override void AnyKeyPressed()
        {
            if (!this.menuReady)
            {
                Singleton<GameEngine>.Instance.MenuBusy = true;
                // The handler is subscribed before the move starts, so this move's stop event
                // reaches it.
                SingletonBehaviour<MainCamera>.Instance.MoveTo.StopMoving += OnCameraStopMoving;
                SingletonBehaviour<MainCamera>.Instance.MoveTo.MoveToward(Vector2.zero);
                Fabric.EventManager.Instance.PostEvent("Sfx/Menu/Slide");
            }
        }

        public sealed override void Navigate(Direction direction)
        {
            base.Navigate(direction);
        }

        public sealed override void JumpPressed(int playerIndex)
        {
            base.JumpPressed(playerIndex);
        }

        public sealed override void BackPressed()
        {
            CanvasGroupManager.GoBack();
        }

        public override void RestartLevelPressed() { }

        private void OnCameraStopMoving()
        {
            // Unsubscribes first so later camera stops, including those in other layouts, do not
            // re-run the menu reveal.
            SingletonBehaviour<MainCamera>.Instance.MoveTo.StopMoving -= OnCameraStopMoving;
            this.menuReady = true;
            CanvasGroupManager.SwitchToGroup("MainMenu");
        }
    }
}
