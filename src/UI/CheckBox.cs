/*
 * Base for option check boxes backed by one boolean setting. Awake builds a selectable sprite on
 * the tagged AnimatedSprite child and a selectable text on the tagged TextChild, runs the subclass
 * hook, then shows the current setting. A click flips Checked, refreshes the sprite and marks the
 * options data as changed.
 */
namespace Priravia.UI
{
    using UnityEngine;

    using Priravia.Engine.Save;
    using Priravia.Engine.Tools;

    public abstract class CheckBox : SelectableButton
    {
        private const string OBJECT_NAME = "Images/UI/Buttons/Options/CheckBox";

        private const string CHECKED = "Checked";
        private const string UNCHECKED = "Unchecked";

        private static readonly string[] AnimNames = new string[] { CHECKED, UNCHECKED };

        /// <summary>
        /// Passes true so pointing at the box selects it.
        /// </summary>
        protected CheckBox() : base(true) { }

        protected sealed override void Awake()
        {
            var animatedSprite = GetComponent<RectTransform>().GetChildWithTag("AnimatedSprite").GetComponent<RectTransform>();

            // The sprite keeps the child's own size from its sizeDelta.
            new SpriteControllerSelectable(new SpriteUpdaterCanvas(animatedSprite.gameObject), new SpriteControllerInfo(OBJECT_NAME, animatedSprite.sizeDelta, AnimNames), CurrentAnimation, Selected);
            new SelectableTextController(GetComponent<RectTransform>().GetChildWithTag("TextChild").GetComponent<UnityEngine.UI.Text>(), new TextExpression(), Selected);
            Do1_Awake();
            UpdateAnimation();
        }

        protected virtual void Do1_Awake() { }

        protected abstract bool Checked { get; set; }

        protected sealed override void Do1_OnClick(bool alreadySelected)
        {
            Checked = !Checked;
            UpdateAnimation();
            SimpleManualSingleton<OptionsData>.Instance.SetChanged();
        }

        /// <summary>
        /// Also works as an event handler, as CheckBoxFullScreen uses it, to resync the sprite with
        /// the setting.
        /// </summary>
        protected void UpdateAnimation()
        {
            CurrentAnimation.Value = Checked ? CHECKED : UNCHECKED;
        }
    }
}
