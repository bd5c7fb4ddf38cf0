/*
 * A serialized text whose resolved string is a format pattern filled in from TextParameter
 * entries. ToString first lets the base class translate the pattern if flagged. It then passes the
 * parameter array to string.Format, and each parameter's own ToString applies its own translation.
 */
using UnityEngine;

namespace Priravia.Engine.Tools
{
    [System.Serializable]
    public class TextExpression : TextElement
    {
#pragma warning disable 0649
        [SerializeField]
        private TextParameter[] parameters;
#pragma warning restore

        public TextExpression(string text, bool translate, TextParameter[] children) : base(text, translate)
        {
            this.parameters = children;
        }

        /// <summary>
        /// Defaults to an empty parameter array, so a pattern with placeholders would make ToString
        /// throw.
        /// </summary>
        public TextExpression(string text = "", bool translate = true) : this(text, translate, new TextParameter[] {})
        {
        }

        public TextParameter this[int index]
        {
            get { return parameters[index]; }
        }

        public override string ToString()
        {
            // TextParameter[] converts to object[] by array covariance, so parameters[0] fills
            // {0}, parameters[1] fills {1}, and so on.
            return string.Format(base.ToString(), parameters);
        }

        /// <summary>
        /// True if the pattern or any parameter is flagged for translation.
        /// </summary>
        public bool IsTranslated()
        {
            if (Translate)
                return true;

            foreach (TextParameter parameter in this.parameters)
                if (parameter.Translate)
                    return true;

            return false;
        }

        public bool IsEmpty()
        {
            // Only an empty string counts as empty.
            return text == string.Empty;
        }
    }
}
