/*
 * Pairs a pattern, parsed once in the constructor, with a replacement string. Replace substitutes
 * every match in the input.
 */
using System.Text.RegularExpressions;

namespace Priravia.Engine.Tools
{
    public struct RegexReplace
    {
        public readonly Regex regex;
        public readonly string replacement;

        public RegexReplace(string regex, string replacement)
        {
            // An invalid pattern throws ArgumentException here, not at first use.
            this.regex = new Regex(regex);
            this.replacement = replacement;
        }

        public string Replace(string input)
        {
            return regex.Replace(input, replacement);
        }
    }
}
