using UnityEngine;

namespace Priravia.Engine.Tools
{
    /// <summary>
    /// Text that can be translated through Lang at display time, or shown as it is.
    /// </summary>
    [System.Serializable]
    public abstract class TextElement
    {
        public string text = string.Empty;

#pragma warning disable 0649
        // It's a serialized field, so it will always contain the value
        // assigned in the inspector rather than the initializer value.
        [SerializeField]
        private bool translate = true;
#pragma warning restore

        public TextElement(string text = "", bool translate = true)
        {
            this.text = text;
            this.translate = translate;
        }

        public bool Translate
        {
            get { return translate; }
        }

        public override string ToString()
        {
            // text is used as a translation key when translate is set.
            return translate ? Options.Lang.GetString(text) : text;
        }
    }
}
