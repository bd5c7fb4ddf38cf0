/*
 * Shows a TextExpression in a Text component. The expression's string form is written to the
 * component on construction, after each change, and on language change when the expression is
 * translated. The expression object is edited in place, so whoever passed it sees the changes.
 */
using Priravia.Behaviours.Simple;
using Priravia.Engine.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Priravia.UI
{
    public class TextController
    {
        protected readonly Text textComponent;
        private bool translate;

        public TextController(Text textComponent, TextExpression expression)
        {
            this.textComponent = textComponent;
            this.Expression = expression;

            this.translate = this.Expression.IsTranslated();
            if (this.translate)
            {
                TmpSingleton<LangUpdateManager>.Instance.LangChanged += this.UpdateText;
            }

            // An empty expression takes the component's current text, so text set in the editor
            // becomes the expression's text or key.
            if (this.Expression.IsEmpty())
            {
                this.Expression.text = this.textComponent.text;
            }
            this.UpdateText();
        }

        public TextExpression Expression { get; private set; }

        public string GetText()
        {
            return this.Expression.text;
        }

        public string GetText(int index)
        {
            return this.Expression[index].text;
        }

        public void SetText(string text)
        {
            // Unchanged text skips the redraw.
            if (this.Expression.text != text)
            {
                this.Expression.text = text;
                this.UpdateText();
            }
        }

        public void SetText(string text, int index)
        {
            // The index picks a part of the expression; any change re-renders the whole
            // expression.
            if (this.Expression[index].text != text)
            {
                this.Expression[index].text = text;
                this.UpdateText();
            }
        }

        public void SetFont(Font font)
        {
            this.textComponent.font = font;
        }

        protected void UpdateText()
        {
            this.textComponent.text = this.Expression.ToString();
        }
    }
}
