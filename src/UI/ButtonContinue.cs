/*
 * In-game image button with two looks: in its Default animation a click asks the current layout to
 * pause, and in Next it asks the layout to continue.
 */
namespace Priravia.UI
{
    using UnityEngine.EventSystems;

    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;
    using InControl;
    using UnityEngine;

    public class ButtonContinue : SelectableImageButton
    {
        public const string OBJECT_NAME = "Images/UI/Buttons/InGame/ButtonContinue";

        public const string DEFAULT = "Default";
        public const string NEXT = "Next";

        public ButtonContinue() : base(new SpriteControllerInfo(OBJECT_NAME, new Vector2(130f, 164f), DEFAULT, NEXT ))
        { }

        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            // Compares through the observable's implicit conversion to string; any animation other
            // than Default is handled as Next.
            if (CurrentAnimation == DEFAULT)
            {
                Singleton<GameEngine>.Instance.CurrentLayout.PausePressed();
            }
            else
            {
                Singleton<GameEngine>.Instance.CurrentLayout.ContinuePressed();
            }

        }
    }
}
