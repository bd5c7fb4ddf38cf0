using UnityEngine;
using UnityEngine.UI;

namespace Priravia.Behaviours.Fading
{
    /// <summary>
    /// A fade that increases or decreases the color of a UI text.
    /// </summary>
    [RequireComponent(typeof(Text))]
    [DisallowMultipleComponent]
    public class UiTextColorFade : AbstractColorFade
    {
        /// <summary>
        /// Filled in Do2_Awake; RequireComponent makes sure a Text is present.
        /// </summary>
        private Text text;

        public override Color CurrentValue
        {
            get { return text.color; }
            set { text.color = value; }
        }

        protected sealed override void Do2_Awake()
        {
            text = GetComponent<Text>();
        }
    }
}
