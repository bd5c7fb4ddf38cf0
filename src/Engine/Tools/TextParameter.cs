/*
 * A serializable TextElement used as a format argument of TextExpression, with the same
 * constructor defaults.
 */
namespace Priravia.Engine.Tools
{
    [System.Serializable]
    public class TextParameter : TextElement
    {
        public TextParameter(string text = "", bool translate = true) : base(text, translate)
        { }
    }
}
