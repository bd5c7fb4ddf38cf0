/*
 * Checkbox icon with Unchecked and Checked animations; Unchecked is listed first, so it is shown
 * at start.
 */
namespace Priravia.UI
{
    public class CheckBoxImage : AnimatedUiImage
    {
        public const string OBJECT_NAME = "Images/UI/Icons/CheckBox";

        public const string UNCHECKED = "Unchecked";
        public const string CHECKED = "Checked";

        public CheckBoxImage() : base(new SpriteControllerInfo(OBJECT_NAME, UNCHECKED, CHECKED))
        {

        }
    }
}
