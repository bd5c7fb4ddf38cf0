/*
 * Shows the credits by scrolling the camera from the CameraStart marker to the camera target, over
 * and over. The SFX volume setting is disabled while the screen is up, a back button is placed in
 * the menu corner, and the music switches to the credits track once the layout is visible. Leaving
 * the screen stops all SFX and enables the SFX volume setting again.
 */
using System.Collections.Generic;
using Fabric;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using Priravia.UI;
using UnityEngine;

namespace Priravia.Layouts.Menus
{
    public class Credits : MenuLayout
    {
        public Credits() : base("Credits")
        {
        }

        protected sealed override void Do1_InitLayout()
        {
            OptionsData.Settings.SfxVolume.CanBeActive = false;
            
            ((RectTransform)Layout.CreateButton(true)
                .AddComponent<ButtonIconBack>().transform).PlaceInLevelMenuCorner(8f);
            
            MainCamera.Instance.StartCoroutine(Script());
        }

        protected sealed override void Do1_OnLayoutEnd()
        {
            EventManager.Instance.PostEvent("Sfx", EventAction.StopAll);
            OptionsData.Settings.SfxVolume.CanBeActive = true;
        }

        private IEnumerator<object> Script()
        {
            MainCamera mainCamera = MainCamera.Instance;
            Vector2 startPosition = MapedBehaviour<string, AreaMarker>.Get("CameraStart").transform.position;
            Vector2 endPosition = MapedSingletonBehaviour<int, CameraTarget>.Instance.transform.position;
            
            // The camera is placed before the fade-in finishes, so the first visible frame already
            // shows the start position.
            mainCamera.transform.SetGlobalPosition2D(startPosition);
            
            yield return new WaitUntil(LayoutFader.Instance.IsLayoutVisible);
            
            GameEngine.Instance.CurrentMusic = CREDITS_MUSIC;
            
            while (true)
            {
                // The camera snaps back to the start on every pass, so the scroll repeats until
                // Back leaves the layout.
                mainCamera.transform.SetGlobalPosition2D(startPosition);
                mainCamera.MoveTo.MoveToward(endPosition);
                yield return new WaitWhile(mainCamera.MoveTo.IsMoving);
            }
        }
        
        public sealed override void BackPressed()
        {
            GameEngine.Instance.GoToLayout(GameEngine.Instance.layoutMainMenu);
        }
    }
}
