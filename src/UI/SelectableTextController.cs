/*
 * Text controller that colours its text by a selection observable, using SelectedColor when it is
 * true and UnselectedColor otherwise. The text itself is handled by TextController.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Priravia.UI
{
    public class SelectableTextController : TextController
    {
        private static readonly Color SelectedColor = PriraviaUtils.Color(225, 251, 212, 255);
        private static readonly Color UnselectedColor = PriraviaUtils.Color(171, 169, 158, 255);

        protected readonly Observable<bool> Selected;

        public SelectableTextController(Text textComponent, TextExpression expression, Observable<bool> selected) : base(textComponent, expression)
        {
            // The colour is applied at construction and again whenever Selected changes.
            this.Selected = selected.Register(this.UpdateTextFormat);
            this.UpdateTextFormat();
        }

        private void UpdateTextFormat()
        {
            // Reads Selected through its conversion to bool. textComponent is set by the base
            // constructor, which runs before this constructor body.
            this.textComponent.color = this.Selected ? SelectedColor : UnselectedColor;
        }
    }
}
