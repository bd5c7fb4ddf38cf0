/*
 * Wraps the Text component in a TextController built from a serialized expression. Since the
 * expression starts empty, the controller takes the component's own text. SetText calls need Awake
 * to have run first.
 */
using Priravia.Engine.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Priravia.UI
{
    public class PlacedUpdatableText : MonoBehaviour
    {
        [SerializeField]
        private TextExpression expression = new TextExpression(string.Empty, true);

        public TextController TextController { get; private set; }

        protected void Awake()
        {
            this.TextController = new TextController(this.GetComponent<Text>(), this.expression);
        }

        public void SetText(string text)
        {
            this.TextController.SetText(text);
        }

        public void SetText(string text, int index)
        {
            this.TextController.SetText(text, index);
        }
    }
}
