/*
 * Base for option selectors. Left and right navigation call the subclass's SelectPrevious or
 * SelectNext, play the click sound, activate the matching arrow child, flag the options as changed
 * and refresh the value text a frame later. The title and value texts are both coloured by the
 * button's selection.
 */
using System.Collections.Generic;
using Priravia.Engine.Core;
using Priravia.Engine.Options;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Priravia.UI
{
    public abstract class Selector : SelectableButton
    {
        private SelectableTextController titleText, valueText;
        private readonly Dictionary<Direction, ArrowButton> arrowButtons = new Dictionary<Direction, ArrowButton>();
        protected string StringValuePrefix { get; private set; }

        protected Selector() : base(true)
        {
        }

        protected sealed override void Awake()
        {
            // Each ArrowButton child is keyed by its Direction; two arrows with the same direction
            // make Add throw.
            foreach (ArrowButton arrowButton in base.GetComponentsInChildren<ArrowButton>())
            {
                this.arrowButtons.Add(arrowButton.Direction, arrowButton);
            }

            this.titleText = new SelectableTextController(this.GetChildWithName("SelectorTitleText").GetComponent<Text>(), new TextExpression(string.Empty, true), this.Selected);

            this.valueText = new SelectableTextController(this.GetChildWithName("SelectorValueText").GetComponent<Text>(), new TextExpression(string.Empty, this.TranslateValue()), this.Selected);

            // The title's untranslated key, adopted from its Text component, plus a dot becomes
            // the prefix for value keys.
            this.StringValuePrefix = this.titleText.GetText() + ".";

            this.UpdateValueText();
        }

        protected override void Do1_OnClick(bool alreadySelected)
        {
        }

        public sealed override void Do1_Navigate(Direction direction)
        {
            // Directions without an arrow child are ignored.
            if (this.arrowButtons.ContainsKey(direction))
            {
                if (direction == Direction.Right)
                {
                    SelectNext();
                }
                else if (direction == Direction.Left)
                {
                    SelectPrevious();
                }

                this.EmitClickSound();
                this.arrowButtons[direction].Activate();
                SimpleManualSingleton<OptionsData>.Instance.SetChanged();

                // Reading the value a frame later lets changes that apply at frame end, such as
                // Screen.SetResolution, show their new value.
                this.StartCoroutine(this.WaitAndUpdateValueText());
            }
        }

        private void UpdateValueText()
        {
            // Example: the title key Quality and the value High give the key Quality.High, which
            // valueText then translates. Untranslated values are shown raw.
            this.valueText.SetText(this.TranslateValue() ? (this.StringValuePrefix + this.StringValue()) : this.StringValue());
        }

        private System.Collections.Generic.IEnumerator<object> WaitAndUpdateValueText()
        {
            yield return null;
            this.UpdateValueText();
        }

        protected abstract string StringValue();
        protected abstract bool TranslateValue();
        protected abstract void SelectNext();
        protected abstract void SelectPrevious();
    }
}
