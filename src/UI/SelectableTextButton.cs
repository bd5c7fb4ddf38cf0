/*
 * Selectable button whose texts restyle with selection: Awake adds the object's own Text, if any,
 * to the inspector-linked texts, gives each a selection-aware text controller, then calls the
 * subclass hook.
 */
namespace Priravia.UI
{
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;

    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;

    public abstract class SelectableTextButton : SelectableButton
    {
        [SerializeField]
        private List<Text> linkedTexts = new List<Text>();

        /// <summary>
        /// Passes true so pointer hover selects these buttons.
        /// </summary>
        protected SelectableTextButton() : base(true) { }
        
        protected sealed override void Awake()
        {
            var text = GetComponent<Text>();
            if (text != null)
            {
                linkedTexts.Add(text);
            }

            foreach (var linkedText in linkedTexts)
            {
                new SelectableTextController(linkedText, new TextExpression(), Selected);
            }
            
            Do1_Awake();
        }

        /// <summary>
        /// Setup point for subclasses, since Awake is sealed.
        /// </summary>
        protected virtual void Do1_Awake() { }
    }
}
