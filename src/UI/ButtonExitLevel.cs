/*
 * In-game image button, 73 by 77 in size, whose click forwards an exit-level request to the
 * engine's current layout whatever its prior selection state.
 */
namespace Priravia.UI
{
    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;
    using UnityEngine.EventSystems;
    using UnityEngine;

    public class ButtonExitLevel : SelectableImageButton
    {
        public const string OBJECT_NAME = "Images/UI/Buttons/InGame/ButtonExitLevel";

        public ButtonExitLevel() : base(new SpriteControllerInfo(OBJECT_NAME, new Vector2(73, 77))) { }

        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            Singleton<GameEngine>.Instance.CurrentLayout.ExitLevelPressed();
        }
    }
}
