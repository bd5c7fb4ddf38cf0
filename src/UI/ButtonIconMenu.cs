/*
 * Icon-sized image button, 32 by 32, whose click sends a pause request to the engine's current
 * layout.
 */
namespace Priravia.UI
{
    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;
    using UnityEngine;

    public class ButtonIconMenu : SimpleImageButton
    {
        public const string OBJECT_NAME = "Images/UI/Buttons/MenuIcons/ButtonMenu";

        public ButtonIconMenu() : base(new SpriteControllerInfo(OBJECT_NAME, new Vector2(32, 32))) { }

        protected sealed override void Do1_OnClick()
        {
            Singleton<GameEngine>.Instance.CurrentLayout.PausePressed();
        }
    }
}
