/*
 * Mobile controls picture with two animations, KoraLora and LoraKora; KoraLora is listed first and
 * so is shown at start.
 */
namespace Priravia.UI
{
    public class MobileControlsImage : AnimatedUiImage
    {
        public const string OBJECT_NAME = "Images/UI/Images/Controls/MobileControls";

        public const string KORA_LORA = "KoraLora";
        public const string LORA_KORA = "LoraKora";

        public MobileControlsImage() : base(new SpriteControllerInfo(OBJECT_NAME, KORA_LORA, LORA_KORA))
        {

        }
    }
}
