/*
 * In-game 64 by 64 image button that asks the current layout to restart the level on click. It has
 * Default and Skip animations, and the click sends the same restart request in either one.
 */
namespace Priravia.UI
{
    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;
    using UnityEngine;

    public class ButtonReplayLevel : SelectableImageButton
    {
        public const string OBJECT_NAME = "Images/UI/Buttons/InGame/ButtonReplayLevel";

        public const string DEFAULT = "Default";
        public const string SKIP = "Skip";

        public ButtonReplayLevel() : base(new SpriteControllerInfo(OBJECT_NAME, new Vector2(64, 64), DEFAULT, SKIP )) { }
        
        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            Singleton<GameEngine>.Instance.CurrentLayout.RestartLevelPressed();
        }
    }
}
