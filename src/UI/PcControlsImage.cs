/*
 * PC controls picture with one animation per input type: keyboard, mouse, any gamepad, gamepad 1
 * and gamepad 2. Keyboard is listed first and so is shown at start.
 */
namespace Priravia.UI
{
    public class PcControlsImage : AnimatedUiImage
    {
        public const string OBJECT_NAME = "Images/UI/Images/Controls/PcControls";

        public const string KEYBOARD = "Keyboard";
        public const string MOUSE = "Mouse";
        public const string GAMEPAD_ANY = "GamepadAny";
        public const string GAMEPAD_1 = "Gamepad1";
        public const string GAMEPAD_2 = "Gamepad2";

        public PcControlsImage() : base(new SpriteControllerInfo(OBJECT_NAME, KEYBOARD, MOUSE, GAMEPAD_ANY, GAMEPAD_1, GAMEPAD_2))
        {

        }
    }
}
