/*
 * Selectable button whose Awake ties an image and a text to its selection. A
 * SpriteControllerSelectable drives the image from CurrentAnimation and Selected, and a
 * SelectableTextController colours the child tagged TextChild. Subclasses give the sprite info
 * through the constructor and can turn off translation by overriding TranslateText.
 */
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.UI
{
    public abstract class SelectableTextImageButton : SelectableButton
    {
        private SpriteControllerInfo constructorInfo;
        protected SelectableTextImageButton(SpriteControllerInfo info) : base(true)
        {
            this.constructorInfo = info;
        }

        public SelectableTextController TextController { get; private set; }

        protected sealed override void Awake()
        {
            new SpriteControllerSelectable(new SpriteUpdaterCanvas(this.gameObject), this.constructorInfo, this.CurrentAnimation, this.Selected);

            UnityEngine.UI.Text textComponent = this.GetChildWithTag("TextChild").GetComponent<UnityEngine.UI.Text>();
            bool translateText = this.TranslateText();
            this.TextController = new SelectableTextController(textComponent, new TextExpression(string.Empty, translateText), this.Selected);

            this.constructorInfo = null;
        }

        protected virtual bool TranslateText()
        {
            return true;
        }
    }
}
